// Stand-in for UnityEngine.SocialPlatforms.ILocalUser: the signed-in player of the platform's game service.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
    }
}
