/*
 * Adds the id, names and email from the basic user request to the avatar fields.
 */
namespace ZendaRo.Services.GalsanorApi.DTOs
{
    public class UserDTO : UserAvatarDTO
    {
        public int UserId { get; set; }
        public string FirstMidName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; } 
    }
}
