/*
 * Plain data holder pairing an image id and name with a selected flag.
 */
namespace LantaZa.AndroidApp.Src.Utilities
{
    class AuthImageItemDTO
    {
        public int ImageId { get; set; }
        public string ImageName { get; set; }
        public bool IsSelected { get; set; }
    }
}
