/*
 * Google login contract with the same callback shape as the Facebook one.
 */
using System;
using Synelin.Data.User;
using Xamarin.Forms;

namespace Synelin.Services
{
    public interface IGoogleManager
    {
        void Login(Action<SocialUser, string> OnLoginComplete);
        void Logout();
    }
}
