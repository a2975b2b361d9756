/*
 * Declares meeting operations: joining by key, secret and URL, and closing.
 */
namespace TaltaTia
{
	public interface ISDK
	{
		bool JoinMeeting(string sdkKey, string sdkSecret, string url);
		void a();
		void b();
		void CloseMeeting();
	}
}
