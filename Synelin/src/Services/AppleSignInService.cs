/*
 * Apple sign-in contract: an availability flag, a credential state lookup by user id, an async
 * sign-in returning a SocialUser, and a synchronous sign-out.
 */
using System.Threading.Tasks;
using Synelin.Data.User;

namespace Synelin.Services
{
	public enum AppleSignInCredentialState
	{
		Authorized,
		Revoked,
		NotFound,
		Unknown
	}

	public interface IAppleSignInService
	{
		bool IsAvailable { get; }

		Task<AppleSignInCredentialState> GetCredentialStateAsync(string userId);
		Task<SocialUser> SignInAsync();
		void SignOut();
	}
}
