using Sytaro.Business.Entities;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Logging;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceModel;
using Westwind.Utilities;

namespace Sytaro.Business.Managers
{
    [Export()]
    public class DoorKeyManager : ManagerBase, ILoggable
    {
        /// <summary>
        /// Key length in bytes; the random key below is 16 * 8 = 128 bits.
        /// </summary>
        private static readonly int KEY_SIZE = 16;
        /// <summary>
        /// Returned by reference from GetDefaultDoorKeyFromType, so callers must not modify the
        /// array: every later caller gets the same instance.
        /// </summary>
        private static readonly byte[] DEFAULT_BLE_KEY = { 0x00, 0x00, 0x00, 0x00,
                                                          0x00, 0x00, 0x00, 0x00,
                                                          0x00, 0x00, 0x00, 0x00,
                                                          0x00, 0x00, 0x00, 0x00 };

        private static readonly byte[] DEFAULT_BUNDLE_KEY = { 0x00, 0x00, 0x00, 0x00,
                                                             0x00, 0x00, 0x00, 0x00,
                                                             0x00, 0x00, 0x00, 0x00,
                                                             0x00, 0x00, 0x00, 0x00 };

        [Import]
        private IDoorKeyRepository _repository ;

        private string _dbkey;

        /// <summary>
        /// Sets the Database Key.
        /// </summary>
        [Import("SytaroConfigurationLoader.DBKey")]
        public string DBKey
        {
            set { _dbkey = value; }
        }

        public DoorKeyManager()
        {
           
        }

        /// <summary>
        /// Lets callers supply the key and repository without MEF composition. A null repository
        /// leaves _repository to be filled by [Import].
        /// </summary>
        public DoorKeyManager(string dbkey,IDoorKeyRepository repository = null)
        {
            _dbkey = dbkey;
            _repository = repository != null ? repository : _repository;
        }

        /// <summary>
        /// Retrieves the requested DoorKey.
        /// </summary>
        /// <param name="doorKeyId"></param>
        /// <returns></returns>
        public DoorKey GetDoorKey(int doorKeyId)
        {
            return _repository.Get(doorKeyId);
        }

        /// <summary>
        /// Adds a new DoorKey with a cryptographically secure encryption key.
        /// If the door has no key yet, the default key is stored first.
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="doorKeyType"></param>
        public void AddDoorKey(int doorId, DoorKeyType doorKeyType)
        {
            // Used only as a key generator; no encryption is done with it.
            RijndaelManaged cryptRandom = new RijndaelManaged();
            // This check must run before the new key is added. When no key of this type exists
            // yet, the factory default is stored first, so the door's keys start with the default.
            DoorKey dkey = _repository.GetLastKey(doorId, doorKeyType);
            if (dkey == null)
            {
                var newDKey = new DoorKey
                {
                    DoorId = doorId,
                    DoorKeyType = doorKeyType
                };
                newDKey.SetKeyBytes(_dbkey, GetDefaultDoorKeyFromType(doorKeyType));
                _repository.Add(newDKey);
            }

            byte[] key = new byte[KEY_SIZE];

            bool useOnlyDefaultKeys;
            // A missing or unparsable setting leaves useOnlyDefaultKeys false, so random keys are
            // used unless the setting is explicitly "true".
            bool.TryParse(ConfigurationManager.AppSettings["useonlydefaultkeys"], out useOnlyDefaultKeys);

            if (useOnlyDefaultKeys)
            {
                this.Log(new LogEntry(LoggingEventType.Warning,
                    "UseOnlyDefaultKeys is set in app.config. Using default keys. This is a security risk and should only be used in a test scenario."));
                this.Log(
                    string.Format("Adding door key using a default key. Key Type: {0}",
                        doorKeyType));
                key = GetDefaultDoorKeyFromType(doorKeyType);
            }
            else
            {
                // KeySize is in bits: 16 * 8 = 128. GenerateKey then fills Key with a new random
                // key of that size.
                cryptRandom.KeySize = KEY_SIZE * 8; //in bits
                cryptRandom.GenerateKey(); //generates a new key
                key = cryptRandom.Key;
            }
            var doorKey = new DoorKey
            {
                DoorId = doorId,
                DoorKeyType = doorKeyType
            };            
            // Key bytes are stored through SetKeyBytes with _dbkey; GetKeyBytes must get the same
            // _dbkey to read them back.
            doorKey.SetKeyBytes(_dbkey, key);
            _repository.Add(doorKey);
        }

        /// <summary>
        /// Deletes doorkeys that are before the provided key version
        /// </summary>
        public void DeleteDoorKeysBeforeVersion(int doorId, DoorKeyType doorKeyType, int version)
        {
            _repository.DeleteDoorKeysBeforeVersion(doorId, doorKeyType, version);
        }


        /// <summary>
        /// Deletes all door keys and creates new keys by calling DeleteDoorKeysBeforeVersion & AddDoorKey
        /// </summary>
        /// <param name="doorId"></param>
        public void ResetAllKeys(int doorId)
        {
            //Deletes all doorkeys of the door, as we are resetting all its corresponding keys
            DeleteDoorKeysBeforeVersion(doorId, DoorKeyType.Bundle, int.MaxValue);
            DeleteDoorKeysBeforeVersion(doorId, DoorKeyType.BLE, int.MaxValue);

            //creates new keys for the bundle and ble key types
            AddDoorKey(doorId, DoorKeyType.Bundle);
            // With every key deleted above, each AddDoorKey stores the default key and then a new
            // key, so a reset leaves two keys per type.
            AddDoorKey(doorId, DoorKeyType.BLE);
        }


        /// <summary>
        /// Returns the door keys of this specific door and key type, ordered by version
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="doorKeyType"></param>
        /// <returns></returns>
        public IEnumerable<DoorKey> GetDoorKeys(int doorId, DoorKeyType doorKeyType)
        {
            // ToList runs the query here, so callers get a fixed snapshot.
            return _repository.GetEntities(doorId, doorKeyType).OrderBy(k => k.Version).ToList();
        }

        /// <summary>
        /// Returns the key bytes of the door keys of this specific door and key type, ordered by version
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="doorKeyType"></param>
        /// <returns></returns>
        public IEnumerable<byte[]> GetDoorKeysBytes(int doorId, DoorKeyType doorKeyType)
        {
            // Entities are loaded before decoding, but the Select is lazy: GetKeyBytes runs again
            // each time the result is enumerated.
            return _repository.GetEntities(doorId, doorKeyType).OrderBy(k => k.Version).ToList().Select(k => k.GetKeyBytes(_dbkey));
        }

        /// <summary>
        /// Returns the most recent doorkey of the door and key type.
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="doorKeyType"></param>
        /// <returns></returns>
        public DoorKey GetLatestDoorKey(int doorId, DoorKeyType doorKeyType)
        {
            return _repository.GetLastKey(doorId, doorKeyType);
        }

        /// <summary>
        /// Returns the key bytes of the most recent doorkey, or the default key if there is none
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="doorKeyType"></param>
        /// <returns></returns>
        public byte[] GetLatestDoorKeyBytes(int doorId, DoorKeyType doorKeyType)
        {
            var doorKey = GetLatestDoorKey(doorId, doorKeyType);

            if (doorKey != null) return doorKey.GetKeyBytes(_dbkey);

            // "Fail-safe". If for some reason we didn't have a door key for the door, default to the "factory default"
            return GetDefaultDoorKeyFromType(doorKeyType);
        }

        /// <summary>
        /// Returns a formatted doorkey as a bytearray
        /// </summary>
        /// <param name="doorKey"></param>
        /// <returns></returns>
        public byte[] GetKeyFromDoorKey(DoorKey doorKey)
        {
            return doorKey.GetKeyBytes(_dbkey);
        }

        /// <summary>
        /// Returns the hard coded onboard DoorKeys based on the Key Type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static byte[] GetDefaultDoorKeyFromType(DoorKeyType type)
        {
            // Any type other than BLE or Bundle falls back to the BLE default.
            switch (type)
            {
                case DoorKeyType.BLE:
                    return DEFAULT_BLE_KEY;
                case DoorKeyType.Bundle:
                    return DEFAULT_BUNDLE_KEY;
            }
            return DEFAULT_BLE_KEY;
        }
    }
}
