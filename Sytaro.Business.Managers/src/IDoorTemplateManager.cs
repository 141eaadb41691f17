/*
 * Contract for listing door templates and applying one, by its string id, to a door by id.
 */
using Sytaro.Business.Entities;
using System.Collections.Generic;

namespace Sytaro.Business.Managers
{
    public interface IDoorTemplateManager
    {
        IEnumerable<DoorTemplate> GetAvailableTemplates();
        Door ApplyTemplateToDoor(int doorId, string doorTemplateId);
    }
}
