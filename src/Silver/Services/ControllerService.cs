/*
 * Serves business controllers and their entity lists from the solution's in-memory records, where
 * each record is a dictionary from property name to value text. GetController resolves the
 * configuration, and GetSbelAsync copies the matching records under a lock, turns them into
 * entities, filters, sorts and pages them. UpdateSbeAsync and DeleteSbeAsync write to the same
 * shared lists and report refusals through Errors, which each of them resets. Lookup display texts
 * come from a fixed item list or from another entity's records. Each record list is reached
 * through Records and locked on its own.
 */
using Silver.BusinessControllers;
using Silver.BusinessEntities;
using Silver.Configuration;
using Silver.Core;
using Silver.Models;
using Silver.Models.ViewModels;

namespace Silver.Services
{
    public class ControllerService : IControllerService
    {
        /// <summary>
        /// Holds the records this service reads and writes; any other code given the same solution
        /// sees the same lists.
        /// </summary>
        private readonly SilverSolution solution;

        /// <summary>
        /// Used only to require a signed-in user before entities are listed.
        /// </summary>
        private readonly IUserService userService;

        public ControllerService(SilverSolution solution, IUserService userService)
        {
            this.solution = solution;
            this.userService = userService;
        }

        /// <summary>
        /// UpdateSbeAsync and DeleteSbeAsync replace this at their start, so it holds only the
        /// messages of the last save or delete, added by Failed.
        /// </summary>
        public Errors Errors { get; private set; } = new();

        /// <summary>
        /// Returns null for an unknown controller; otherwise the controller's main entity is a
        /// blank entity in New mode, made from no record.
        /// </summary>
        public SilverBusinessController GetController(string name, string listName)
        {
            // Compared case-insensitively, so "customers" finds "Customers".
            var configuration = solution.Configuration.BusinessControllers.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (configuration == null)
            {
                return null;
            }

            // A null or unknown list name falls back to the controller's first list; First throws
            // InvalidOperationException where the controller has no list.
            var listConfiguration = configuration.BusinessEntityLists.FirstOrDefault(x => x.Name == listName) ?? configuration.BusinessEntityLists.First();
            var entityConfiguration = solution.Configuration.BusinessEntities.First(x => x.Name == configuration.BusinessEntity);

            return new SilverBusinessController(configuration, listConfiguration, CreateSbe(entityConfiguration, null));
        }

        /// <summary>
        /// An unknown controller gives an empty list carrying one "Invalid Controller Name" error
        /// rather than an exception; the sign-in check is not reached then.
        /// </summary>
        public Task<SilverBusinessEntityList> GetSbelAsync(string controllerName, List<SearchFieldModel> searchFields, SortFieldsModel sortField, string groupBy, int start, int count, string listName = null)
        {
            var controller = GetController(controllerName, listName);
            if (controller == null)
            {
                var unknown = new SilverBusinessEntityList();
                unknown.Errors.Add(new Error("Invalid Controller Name"));
                return Task.FromResult(unknown);
            }

            return GetSbelAsync(controller, searchFields, sortField, groupBy, start, count);
        }

        /// <summary>
        /// Throws UnauthorizedAccessException when nobody is signed in. The group-by property sorts
        /// first and ascending, then the sort field, so with groupBy "Country" and Name descending,
        /// rows go by Country and, within a country, by Name from Z to A.
        /// </summary>
        public Task<SilverBusinessEntityList> GetSbelAsync(SilverBusinessController controller, List<SearchFieldModel> searchFields, SortFieldsModel sortField, string groupBy, int start, int count)
        {
            if (userService.GetLoggedInUser() == null)
            {
                throw new UnauthorizedAccessException($"Sign in to see {controller.Name}");
            }

            var entityConfiguration = controller.MainBusinessEntity.Configuration;
            var orders = new List<SortFieldsModel>();
            if (!string.IsNullOrEmpty(groupBy))
            {
                orders.Add(new SortFieldsModel { Name = groupBy, Direction = "ascending" });
            }
            // A null sort field or one with an empty name adds no order.
            if (!string.IsNullOrEmpty(sortField?.Name))
            {
                orders.Add(sortField);
            }

            var records = Records(entityConfiguration);
            List<Dictionary<string, string>> snapshot;
            // Each record is copied while the list is locked, so a save running at the same time
            // cannot change the dictionaries that are filtered and sorted outside the lock.
            lock (records)
            {
                snapshot = records.Select(x => new Dictionary<string, string>(x)).ToList();
            }

            // A null search list keeps every record, and otherwise every search field must match.
            // OrderBy is a stable sort, so with no orders, or on ties, entities keep their storage
            // order.
            var matching = snapshot
                .Select(record => CreateSbe(entityConfiguration, record))
                .Where(sbe => searchFields == null || searchFields.All(x => x.Matches(sbe.Data)))
                .OrderBy(sbe => sbe, Comparer<SilverBusinessEntity>.Create((left, right) => CompareByOrders(left, right, orders)))
                .ToList();

            // Only the requested page is added, but SelectCount counts all matches: start 20 and
            // count 10 over 25 matches gives 5 entities and SelectCount 25.
            var sbel = controller.InstantiateSilverBusinessEntityList(controller.MainList.Configuration);
            sbel.AddRange(matching.Skip(start).Take(count));
            sbel.Base.SelectCount = matching.Count;

            return Task.FromResult(sbel);
        }

        /// <summary>
        /// Lists the children of a parent by adding an EQ search on the relation property for the
        /// parent's key text, or for "" where the key is null. The caller's search list is copied
        /// rather than changed, and every match is returned, unsorted, through the sign-in check.
        /// </summary>
        public Task<SilverBusinessEntityList> GetSubController(SilverBusinessController subController, IBusinessEntity parent, BusinessSubController businessSubController, List<SearchFieldModel> searchFields = null)
        {
            var relatedFields = new List<SearchFieldModel>(searchFields ?? new List<SearchFieldModel>())
            {
                new SearchFieldModel { PropertyName = businessSubController.RelationProperty, Operator = "EQ", Value = parent.KeyProperty.ValueToString ?? "" }
            };

            return GetSbelAsync(subController, relatedFields, null, null, 0, int.MaxValue);
        }

        /// <summary>
        /// An empty list built from the controller's main list configuration; no records are read
        /// and no sign-in is checked.
        /// </summary>
        public SilverBusinessEntityList GetNewSbel(string controllerName)
        {
            var controller = GetController(controllerName, null);
            return controller.InstantiateSilverBusinessEntityList(controller.MainList.Configuration);
        }

        /// <summary>
        /// The lookup is looked up in the solution passed in, and First throws if no lookup has
        /// that name; items of a controller-backed lookup still come from this service's records.
        /// </summary>
        public Task<List<SilverComboBoxModel>> GetLookupComboBox(SilverSolution solution, string lookupName)
        {
            return Task.FromResult(LookupItems(solution.Configuration.Lookups.First(x => x.Name == lookupName)));
        }

        /// <summary>
        /// Passing checkPermission false skips the check; otherwise a new entity needs AllowCreate
        /// and an existing one AllowUpdate.
        /// </summary>
        public Task<SilverActionResult> UpdateSbeAsync(IBusinessEntity entity, bool checkPermission = true, bool refreshLookUps = true)
        {
            Errors = new Errors();
            var configuration = entity.Configuration;
            if (checkPermission && !(entity.EditMode == EditModes.New ? configuration.AllowCreate : configuration.AllowUpdate))
            {
                return Failed($"{configuration.Name} may not be saved");
            }

            var records = Records(configuration);
            lock (records)
            {
                Dictionary<string, string> record;
                if (entity.EditMode == EditModes.New)
                {
                    // With keys 1 to 9 stored the new key is 10, and with no record it is 1. Keys
                    // must parse as int, and computing the key and adding the record under one
                    // lock keeps two concurrent creations from taking the same key.
                    var nextKey = records.Select(x => int.Parse(x[configuration.KeyProperty])).DefaultIfEmpty(0).Max() + 1;
                    entity.KeyProperty.Value = nextKey.ToString();
                    record = new Dictionary<string, string>();
                    records.Add(record);
                    // Switched to Edit so that saving the same entity again updates this record
                    // instead of adding a second one.
                    entity.EditMode = EditModes.Edit;
                }
                else
                {
                    record = FindRecord(entity);
                    if (record == null)
                    {
                        return Failed($"{configuration.Name} {entity.KeyProperty.ValueToString} does not exist");
                    }
                }

                // Every property overwrites its field with its value text; fields that the entity
                // has no property for keep their stored text.
                foreach (var property in entity.Properties)
                {
                    record[property.Name] = property.ValueToString;
                }
            }

            // Recomputes the display texts from the saved values, so a changed country key shows
            // that country's text.
            if (refreshLookUps)
            {
                FillLookUpValues(entity);
            }

            return Done();
        }

        public Task<SilverActionResult> DeleteSbeAsync(IBusinessEntity entity, SilverBusinessController controller = null, bool checkPermission = true, bool reload = true)
        {
            Errors = new Errors();
            // The entity's own DeletePermission decides unless checkPermission is false.
            if (checkPermission && !entity.DeletePermission())
            {
                return Failed($"{entity.Configuration.Name} may not be deleted");
            }

            var records = Records(entity.Configuration);
            lock (records)
            {
                // FindRecord gives null when no record has the key; Remove then finds nothing and
                // returns false, so the deletion fails with a message.
                if (!records.Remove(FindRecord(entity)))
                {
                    return Failed($"{entity.Configuration.Name} {entity.KeyProperty.ValueToString} does not exist");
                }
            }

            return Done();
        }

        private static Task<SilverActionResult> Done()
        {
            return Task.FromResult(new SilverActionResult { Result = SilverActionResult.SilverActionsResults.Done });
        }

        /// <summary>
        /// The returned task does not fault: callers learn of the failure from Result and from the
        /// message added to Errors.
        /// </summary>
        private Task<SilverActionResult> Failed(string message)
        {
            Errors.Add(new Error(message));
            return Task.FromResult(new SilverActionResult { Result = SilverActionResult.SilverActionsResults.Failed });
        }

        /// <summary>
        /// Gets or creates an entity's record list while the whole dictionary is locked, so two
        /// first calls cannot create two lists for one entity. Callers lock the returned list
        /// itself for every read and write.
        /// </summary>
        private List<Dictionary<string, string>> Records(BusinessEntityConfiguration configuration)
        {
            lock (solution.Records)
            {
                if (!solution.Records.TryGetValue(configuration.Name, out var records))
                {
                    records = new List<Dictionary<string, string>>();
                    solution.Records[configuration.Name] = records;
                }

                return records;
            }
        }

        /// <summary>
        /// Matches the key field's text with ordinal equality against the entity's key text; null
        /// when no record matches.
        /// </summary>
        private Dictionary<string, string> FindRecord(IBusinessEntity entity)
        {
            return Records(entity.Configuration).FirstOrDefault(x => x[entity.Configuration.KeyProperty] == entity.KeyProperty.ValueToString);
        }

        /// <summary>
        /// A null record gives a New entity whose properties are all null; otherwise missing fields
        /// stay null. Each property mapping gives one property, with the lookup of the same name,
        /// or null where none has it.
        /// </summary>
        private SilverBusinessEntity CreateSbe(BusinessEntityConfiguration configuration, Dictionary<string, string> record)
        {
            var entity = new SilverBusinessEntityData(configuration, record == null ? EditModes.New : EditModes.Edit);
            foreach (var mapping in configuration.Base.PropertyMappings)
            {
                string value = null;
                record?.TryGetValue(mapping.PropertyName, out value);
                entity.Properties.Add(new BusinessEntityProperty(mapping, solution.Configuration.Lookups.FirstOrDefault(x => x.Name == mapping.Base.LookUp)) { Value = value });
            }

            FillLookUpValues(entity);
            return new SilverBusinessEntity(entity);
        }

        /// <summary>
        /// Sets each lookup property's display text to the text of the item whose value equals the
        /// property's text, or to null where no item matches, such as an empty value.
        /// </summary>
        private void FillLookUpValues(IBusinessEntity entity)
        {
            foreach (var property in entity.Properties.Where(x => x.Base.InputLookUp != null))
            {
                property.LookUpValue = LookupItems(property.Base.InputLookUp.Configuration).FirstOrDefault(x => x.StringValue == property.ValueToString)?.Text;
            }
        }

        /// <summary>
        /// A lookup is a fixed item list, or a controller whose entities give key and display text
        /// </summary>
        private List<SilverComboBoxModel> LookupItems(LookupConfiguration lookup)
        {
            // A fixed lookup returns its configured items list itself.
            if (lookup.BusinessController == null)
            {
                return lookup.Items;
            }

            var controller = solution.Configuration.BusinessControllers.First(x => x.Name == lookup.BusinessController);
            var entityConfiguration = solution.Configuration.BusinessEntities.First(x => x.Name == controller.BusinessEntity);

            var records = Records(entityConfiguration);
            lock (records)
            {
                // One item per record, with the key field as value and the display field as text;
                // the list is built before the lock is released, so a concurrent save cannot
                // change it mid-enumeration.
                return records
                    .Select(x => new SilverComboBoxModel { StringValue = x[entityConfiguration.KeyProperty], Text = x[entityConfiguration.DisplayProperty] })
                    .ToList();
            }
        }

        /// <summary>
        /// Orders are tried in turn and the first one that tells the entities apart decides. The
        /// property's own Compare is used where it gives a result, else a case-insensitive ordinal
        /// comparison, in which null sorts before any text.
        /// </summary>
        private static int CompareByOrders(SilverBusinessEntity left, SilverBusinessEntity right, List<SortFieldsModel> orders)
        {
            foreach (var order in orders)
            {
                var property = left.Data.Property(order.Name);
                var leftValue = property.ValueToString;
                var rightValue = right.Data.Property(order.Name).ValueToString;
                var result = property.Base.Compare(leftValue, rightValue) ?? string.Compare(leftValue, rightValue, StringComparison.OrdinalIgnoreCase);
                if (result != 0)
                {
                    // Any direction other than "descending" sorts ascending; with Name descending,
                    // "Adams" against "Blanc" compares negative and flips, so Blanc comes first.
                    return order.Direction == "descending" ? -result : result;
                }
            }

            return 0;
        }
    }
}
