// Enum: the pages a deep link can open, named as the upper-cased link host.
namespace App2_2019
{
    public enum Pages
    {
        AYUDAMED,
        BARCODEREADER,
        BRANCHES,
        CAROLLEAL,
        PRODUCTS,
        SALES,
        STORE,
        ORDERDETAIL
    }
}
