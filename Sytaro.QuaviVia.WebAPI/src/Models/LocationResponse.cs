/*
 * Declares the location fields shared by the request and response models. The response adds
 * creation and modification times and the delete flag, which only the entity-to-response mapping
 * fills.
 */
using Sytaro.Business.Entities;
using System;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    public class LocationResponse : LocationBase
    {
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        /// <summary>
        /// Copied from the entity on output; no request mapping reads or writes it.
        /// </summary>
        [DataMember]
        public bool DeleteFlag { get; set; }
    }


    public class LocationBase
    {
        [DataMember]
        public int LocationId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string LocationName { get; set; }

        [DataMember]
        public string AddressLine1 { get; set; }

        [DataMember]
        public string AddressLine2 { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string PostalCode { get; set; }
    }

 }
