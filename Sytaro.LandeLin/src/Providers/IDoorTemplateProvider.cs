/*
 * Declares door template access on top of a string-keyed observable cache, with listing and
 * applying templates in both blocking and Task forms.
 */
using Sytaro.Client.Entities;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Sytaro.LandeLin.Providers
{
    public interface IDoorTemplateProvider : IDynamicDataProviderAlt<DoorTemplate, string>, IDisposable
    {
        Task<IEnumerable<DoorTemplate>> GetAvailableDoorTemplatesAsync();
        IEnumerable<DoorTemplate> GetAvailableDoorTemplates();
        /// <summary>
        /// Takes the door's int id and the template's string id, which matches the cache key type,
        /// and yields the resulting Door.
        /// </summary>
        Task<Door> ApplyTemplateToDoorAsync(int doorId, string doorTemplateId);
        Door ApplyTemplateToDoor(int doorId, string doorTemplateId);
    }
}
