/*
 * Event data carrying a user and a flag saying whether that user is new, both still settable after
 * construction.
 */
using Sytaro.Client.Entities;
using System;

namespace Sytaro.LandeLin.Support
{
    public class UserEventArgs: EventArgs
    {
        public UserEventArgs(User user, bool isNew)
        {
            User = user;
            IsNew = isNew;
        }

        public User User { get; set; }
        public bool IsNew { get; set; }
    }
}
