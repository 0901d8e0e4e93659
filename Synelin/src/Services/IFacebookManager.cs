/*
 * Facebook login contract; results arrive through a callback taking a SocialUser and a string.
 */
using System;
using Synelin.Data.User;

namespace Synelin.Services
{
    public interface IFacebookManager
    {
        void Login(Action<SocialUser, string> OnLoginComplete);
        void Logout();
    }
}
