/*
 * Wraps a controller configuration with its main entity, a main list built from a list
 * configuration, and one SilverExtendedMethod for each extended method in the main entity's
 * configuration. It also tracks which extended methods may run on an entity. PreValidateSbeMethods
 * stores the names whose conditions hold in the entity's ValidExtendedMethods.
 * PreValidateExtendedMethod fills that cache only when it is null and otherwise just reads it, so
 * a later data change goes unseen until PreValidateSbeMethods runs again.
 */
using Silver.BusinessEntities;
using Silver.Configuration;

namespace Silver.BusinessControllers
{
    public class SilverBusinessController
    {
        public SilverBusinessController(BusinessControllerConfiguration configuration, BusinessEntityListConfiguration listConfiguration, SilverBusinessEntity mainBusinessEntity)
        {
            Configuration = configuration;
            MainBusinessEntity = mainBusinessEntity;
            MainList = InstantiateSilverBusinessEntityList(listConfiguration);
            // The methods come from the main entity's configuration, not from the controller
            // configuration.
            ExtendedMethods = mainBusinessEntity.Configuration.ExtendedMethods.Select(x => new SilverExtendedMethod(x)).ToList();
        }

        public BusinessControllerConfiguration Configuration { get; }

        public string Name => Configuration.Name;

        public string BusinessEntityListName => MainList.Configuration.Name;

        /// <summary>
        /// A new entity of the controller's business entity
        /// </summary>
        public SilverBusinessEntity MainBusinessEntity { get; }

        public SilverBusinessEntityList MainList { get; }

        public List<SilverExtendedMethod> ExtendedMethods { get; }

        public SilverBusinessEntityList InstantiateSilverBusinessEntityList(BusinessEntityListConfiguration listConfiguration)
        {
            return new SilverBusinessEntityList(listConfiguration);
        }

        public string GetSilverControllerPageUrl()
        {
            // For example, a controller named Orders gives /Orders.
            return $"/{Name}";
        }

        public bool ExtendedMethodIsUniqueToBusinessEntity(string methodName, string businessEntityName)
        {
            // True only when the entity name matches the main entity and exactly one method has
            // that name, so both zero and two same-named methods give false.
            return MainBusinessEntity.Configuration.Name == businessEntityName && ExtendedMethods.Count(x => x.Name == methodName) == 1;
        }

        public void PreValidateSbeMethods(SilverBusinessEntity sbe)
        {
            sbe.ValidExtendedMethods = ExtendedMethods.Where(x => x.Configuration.CanRun(sbe.Data)).Select(x => x.Name).ToList();
        }

        public bool PreValidateExtendedMethod(SilverBusinessEntity sbe, string methodName)
        {
            if (sbe.ValidExtendedMethods == null)
            {
                PreValidateSbeMethods(sbe);
            }

            // Reads the cached names, so it reflects the entity's data as of the last
            // PreValidateSbeMethods call.
            return sbe.ValidExtendedMethods.Contains(methodName);
        }
    }
}
