namespace ZendaRo.Models
{
    /// <summary>
    /// Identity a participant shares over the meeting chat.
    /// </summary>
    public class UserIdentityData
    {
        public string PictureUri { get; set; }
    }
}
