/*
 * Holds a notification's title, message and image URL as text.
 */
namespace SelsaVel.Models.Home
{
    public class Notification
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string ImgURL { get; set; }
    }
}
