// DTO: whether a newer app version exists and where to get it.
namespace App2_2019.Models
{
    public class VersionInfo
    {
        public bool NewVersion { get; set; }
        public string UpdateUrl { get; set; }
    }
}
