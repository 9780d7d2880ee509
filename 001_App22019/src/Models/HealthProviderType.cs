// Enum: the kind of health provider in the medical directory.
namespace App2_2019.Models
{
    public enum HealthProviderType
    {
        Doctor,
        Hospital
    }
}
