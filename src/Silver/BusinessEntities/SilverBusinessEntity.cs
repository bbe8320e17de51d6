using Silver.Configuration;

namespace Silver.BusinessEntities
{
    public class SilverBusinessEntity
    {
        public SilverBusinessEntity(IBusinessEntity data)
        {
            Data = data;
        }

        public IBusinessEntity Data { get; }

        public BusinessEntityConfiguration Configuration => Data.Configuration;

        public string Name => Configuration.Name;

        public bool IsSelected { get; set; }

        public bool UseLazyLoad => Configuration.UseLazyLoad;

        /// <summary>
        /// The names of the extended methods that can run on this entity, filled by SilverBusinessController.PreValidateSbeMethods
        /// </summary>
        public List<string> ValidExtendedMethods { get; set; }

        public string GetSbeURl()
        {
            return $"/{Configuration.BusinessControllerName}/{Data.KeyProperty.ValueToString}";
        }
    }
}
