/*
 * Validates signed license files with Portable.Licensing and stores accepted server licenses
 * through the license repository. ProcessLicense checks an uploaded file. If the file passes, it
 * adds it as a new license, or, when a stored license has the same external id, stamps that
 * record's ModifiedDateTime so it becomes the newest. GetServerLicense picks the server license
 * with the latest ModifiedDateTime and validates its stored file again, so uploading an older
 * license a second time makes it active again. CheckLicenses does the parsing and validation both
 * methods share, and CreateNewLicense copies the id and type out of the file before storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using Portable.Licensing;
using Portable.Licensing.Validation;
using License = Sytaro.Business.Entities.License;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// PerCall creates a new instance for every call, so nothing is kept between calls and licenses
    /// are read from the repository each time.
    /// </summary>
    [Export(typeof(ILicenseService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
        ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class LicenseManager : ManagerBase, ILicenseService, ILoggable
    {
        #region Fields

        [Import] private IDataRepositoryFactory _dataRepositoryFactory;
        /// <summary>
        /// The signature check in CheckLicenses uses this public key; a license file passes only if
        /// its signature verifies against it.
        /// </summary>
        private readonly string publicKey = "MIIBKjCB4wYHKoZIzj0CATCB1wIBATAsBgcqhkjOPQEBAiEA/////wAAAAEAAAAAAAAAAAAAAAD///////////////8wWwQg/////wAAAAEAAAAAAAAAAAAAAAD///////////////wEIFrGNdiqOpPns+u9VXaYhrxlHQawzFOw9jvOPD4n0mBLAxUAxJ02CIbnBJNqZnjhE50mt4GffpAEIQNrF9Hy4SxCR/i85uVjpEDydwN9gS3rM6D0oTlF2JjClgIhAP////8AAAAA//////////+85vqtpxeehPO5ysL8YyVRAgEBA0IABP8HxMZZUe4LEE8bOGIhn8WzVMVA6poDnQ3IUu0TE0+x3x29B8qKJZUhEH8hh99CCVUrJ6Q4lDhkr1TezIfpfM8=";

        #endregion Fields

        #region Constructors

        #endregion Constructors

        #region ILicenseService Members

        /// <summary>
        ///     The most recently added license
        /// </summary>
        /// <returns></returns>
        public LicenseValidation GetServerLicense()
        {
            return this.ExecuteFaultHandledOperation(
                () =>
                {
                    var licenseRep = _dataRepositoryFactory.GetRepository<ILicenseRepository>();
                    var allLicenses = licenseRep.Get();

                    //Get most recent license
                    var licensesForServer = allLicenses.Where(x =>
                        x.LicensedComponentType == LicensedComponentType.Server);
                    // Ordering by ModifiedDateTime, newest first, makes the license added or
                    // touched most recently the one that counts.
                    var orderedLicenses = licensesForServer?.OrderByDescending(x => x.ModifiedDateTime);

                    var firstServerLicense = orderedLicenses?.FirstOrDefault();
                    if (firstServerLicense == null)
                    {
                        // With no server license stored, the caller gets a single "License
                        // Missing" failure.
                        return MissingServerLicense();
                    }

                    // The chosen license is wrapped in a list because CheckLicenses takes a
                    // sequence.
                    return CheckLicenses(new List<License> {firstServerLicense});
                });
        }

        /// <summary>
        ///     Processes new license
        /// </summary>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(System.Security.Permissions.SecurityAction.Demand, Resource = "users", Operation = "create")]
        public LicenseValidation ProcessLicense(byte[] file)
        {
            return this.ExecuteFaultHandledOperation(
                () =>
                {
                    var licenseRep = _dataRepositoryFactory.GetRepository<ILicenseRepository>();
                    // The stored licenses are read before any change so the new file's external id
                    // can be compared against them.
                    var allLicenses = licenseRep.Get();

                    var newLicense = new License
                    {
                        LicenseFile = file
                    };

                    // The file is validated before anything is stored; a file that fails is never
                    // written, and its failures are returned as they are.
                    var result = CheckLicenses(new List<License> {newLicense});

                    if (result.IsValid)
                    {
                        // The file is parsed again here to fill ExternalId, LicenseType and
                        // LicensedComponentType. LicenseExists below depends on ExternalId being
                        // set.
                        newLicense = CreateNewLicense(newLicense);
                        //See if we already have this license, in which case we have the license in the database
                        if (!LicenseExists(allLicenses, newLicense))
                        {
                            //Add new license
                            licenseRep.Add(newLicense);
                        }
                        else
                        {
                            //Touch the license
                            var existingLicense = allLicenses
                                .Where(x => x.ExternalId == newLicense.ExternalId)
                                .FirstOrDefault();

                            // In this branch the result is marked invalid with a single failure,
                            // and the method returns without writing to the repository.
                            if (existingLicense == null)
                            {
                                this.Log(new LogEntry(LoggingEventType.Error, "Unexpected Error: existing license wasn't found", null));
                                var licenseValidationFailures = new List<ValidationFailure>();
                                result.IsValid = false;
                                licenseValidationFailures.Add(new ValidationFailure()
                                {
                                    Message = "Existing license wasn't found",
                                    HowToResolve = "This license already exists in the database. This license will be applied as the active license"
                                });
                                result.ValidationFailures = licenseValidationFailures;
                                return result;

                            }
                            else
                            {
                                //update the datetime to toggle between licenses
                                existingLicense.ModifiedDateTime = DateTime.UtcNow;
                                // The new ModifiedDateTime puts this license first in
                                // GetServerLicense's ordering, so it becomes the active server
                                // license.
                                licenseRep.Update(existingLicense);
                            }
                        }
                    }
                    // For a valid file this is the result from CheckLicenses, with holder details
                    // and features.
                    return result;
                });
        }

        #endregion ILicenseService Members

        #region Private Methods

        /// <summary>
        /// Loads each license file in turn and returns as soon as one passes, carrying that
        /// license's holder details, expiry, quantity and features. A read error on any file
        /// returns a single "Error reading license" failure at once. If none pass, the result has
        /// IsValid false, the failures of every license each tagged with its LicenseId, and the
        /// features collected from all of them.
        /// </summary>
        private LicenseValidation CheckLicenses(IEnumerable<License> licenses)
        {
            var licenseValidation = new LicenseValidation();
            var isValid = false;
            var licenseValidationFailures = new List<ValidationFailure>();
            var licensedFeatures = new List<LicensedFeature>();

            IEnumerable<IValidationFailure> failures = null;

            //Check for expiration
            foreach (var license in licenses)
            {
                failures = null;
                // The stored bytes are wrapped in a stream because License.Load reads from a
                // stream.
                using (Stream stream = new MemoryStream(license.LicenseFile))
                {
                    try
                    {
                        // Load parses the license XML, and malformed content lands in the
                        // XmlException handler below.
                        var licenses1 = Portable.Licensing.License.Load(stream);
                        // Expiry is checked only for Trial licenses, so a Standard license past
                        // its expiration date can still pass, while the signature is checked for
                        // every type. ToList runs the checks once, so the failures can be tested
                        // and then enumerated.
                        failures =
                            ((IAssertValidation)
                                licenses1.Validate().ExpirationDate().When(lic =>
                                        lic.Type == Portable.Licensing.LicenseType.Trial).And()
                                .Signature(publicKey)).
                            AssertValidLicense().ToList();

                        // The holder details are filled in before the failures are checked. They
                        // reach the caller only when this license passes, because the result built
                        // after the loop is a new object.
                        licenseValidation.LicenseId = licenses1.Id;
                        licenseValidation.LicenseHolderEmail = licenses1.Customer.Email;
                        licenseValidation.LicenseHolderName = licenses1.Customer.Name;
                        licenseValidation.LicenseHolderCompany = licenses1.Customer.Company;
                        licenseValidation.LicenseExpiration = licenses1.Expiration;
                        licenseValidation.LicenseQuantity = licenses1.Quantity;

                        if (licenses1 != null && licenses1.ProductFeatures != null)
                        {
                            // Features from every loaded license go into the one shared list, so a
                            // passing license also carries features from earlier licenses in the
                            // loop.
                            foreach (var stringList in licenses1.ProductFeatures.GetAll())
                            {
                                licensedFeatures.Add(new LicensedFeature()
                                {
                                    Key = stringList.Key,
                                    Value = stringList.Value
                                });
                            }
                        }
                    }
                    catch (XmlException ex)
                    {
                        // Parse errors get their own resolution text, separate from other
                        // exceptions.
                        this.Log($"Error reading License file: {ex.Message}");
                        return new LicenseValidation()
                        {
                            IsValid = false,
                            ValidationFailures = new List<ValidationFailure>
                            {
                                new ValidationFailure()
                                {
                                    Message = "Error reading license",
                                    HowToResolve = "Invalid license. Please verify the license or contact your Sytaro representative."
                                }
                            }
                        };
                    }
                    catch (Exception ex)
                    {
                        this.Log($"Something went wrong reading the license file: {ex.Message}");
                        return new LicenseValidation()
                        {
                            IsValid = false,
                            ValidationFailures = new List<ValidationFailure>
                            {
                                new ValidationFailure()
                                {
                                    Message = "Error reading license",
                                    HowToResolve = "Something went wrong while reading the license. Please verify the license or contact your Sytaro representative."
                                }
                            }
                        };
                    }
                    
                }

                // Each failure is copied with the stored LicenseId, so the caller can tell which
                // license it belongs to.
                if (failures.Any())
                {
                    foreach (var failure in failures)
                    {
                        licenseValidationFailures.Add(new ValidationFailure()
                        {
                            Id = license.LicenseId,
                            Message = failure.Message,
                            HowToResolve = failure.HowToResolve,
                        });
                    }
                }
                else
                {
                    // The first license with no failures ends the loop, and later licenses are not
                    // checked.
                    licenseValidation.IsValid = true;
                    licenseValidation.LicensedFeatures = licensedFeatures;
                    return licenseValidation;
                }
            }
            // isValid is never set to true, so reaching this line always reports the licenses as
            // invalid.
            return new LicenseValidation
            {
                IsValid = isValid,
                ValidationFailures = licenseValidationFailures,
                LicensedFeatures = licensedFeatures
            };
        }


        /// <summary>
        ///     Create new license that is not yet in the database, just populate some properties from the license file.
        /// </summary>
        /// <param name="newLicense"></param>
        /// <returns></returns>
        private License CreateNewLicense(License newLicense)
        {
            // Parse errors here are not caught. The only caller, ProcessLicense, reaches this
            // after CheckLicenses has already loaded the same bytes successfully.
            using (Stream stream = new MemoryStream(newLicense.LicenseFile))
            {
                var license = Portable.Licensing.License.Load(stream);
                var licenseType = license.Type;

                //Set the external id
                newLicense.ExternalId = license.Id.ToString();

                // Only Trial and Standard are mapped; any other type leaves LicenseType as it was.
                switch (licenseType)
                {
                    case Portable.Licensing.LicenseType.Trial:
                        newLicense.LicenseType = Core.Enums.LicenseType.Trial;
                        break;
                    case Portable.Licensing.LicenseType.Standard:
                        newLicense.LicenseType = Core.Enums.LicenseType.Standard;
                        break;
                }

                //Default to server. Add a field to licensefile if we need more types.
                newLicense.LicensedComponentType = LicensedComponentType.Server;
            }

            return newLicense;
        }

        private License TouchLicense(License existingLicense)
        {
            return null;
        }

        /// <summary>
        /// Matches licenses by ExternalId with a linear scan; an empty sequence gives false.
        /// </summary>
        private bool LicenseExists(IEnumerable<License> licenses, License newLicense)
        {
            foreach (var license in licenses)
            {
                if (license.ExternalId == newLicense.ExternalId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the single-failure result GetServerLicense returns when no server license is
        /// stored; its Id of 0 refers to no stored license.
        /// </summary>
        private LicenseValidation MissingServerLicense()
        {
            return new LicenseValidation
            {
                IsValid = false,
                ValidationFailures = new List<ValidationFailure>()
                {
                    new ValidationFailure()
                    {
                        Id = 0,
                        Message = "License Missing",
                        HowToResolve =
                            "This copy of QuaviVia® does not have a valid license. Please apply a valid license or contact your Sytaro representative for licensing options."
                    }
                }
            };
        }

        #endregion Private Methods
    }
}
