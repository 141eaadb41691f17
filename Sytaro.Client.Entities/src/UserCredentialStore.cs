/*
 * Represents a user's credential store as an observable ReactiveUI entity linking a user, by id
 * and reference, to its assigned credentials.
 */
using System.Collections.Generic;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    public class UserCredentialStore : ReactiveObject
    {
        private int _userCredentialStoreId;
        private int _userId;
        private User _user;
        private ICollection<Credential> _assignedCredentials;

        public int UserCredentialStoreId
        {
            get => _userCredentialStoreId;
            // Notifies only when the new value differs from the current one.
            set => this.RaiseAndSetIfChanged(ref _userCredentialStoreId, value);
        }

        public int UserId
        {
            get => _userId;
            set => this.RaiseAndSetIfChanged(ref _userId, value);
        }

        public User User 
        {
            get => _user; 
            set => this.RaiseAndSetIfChanged(ref _user, value); 
        }

        public ICollection<Credential> AssignedCredentials
        {
            get => _assignedCredentials;
            // Only reassigning the collection notifies; item changes inside it raise nothing here.
            set => this.RaiseAndSetIfChanged(ref _assignedCredentials, value);
        }

        /// <summary>
        /// User and AssignedCredentials stay null until set.
        /// </summary>
        public UserCredentialStore() { }
    }
}
