/*
 * A Sterling trigger that gives ascending integer ids to records of type T that do not yet have a
 * positive id.
 */
using System.Linq;
using Wintellect.Sterling;
using Wintellect.Sterling.Database;

namespace Metroclass
{
    public class IdentityTrigger<T> : BaseSterlingTrigger<T, int>
        where T : class, IBaseModel, new()
    {
        /// <summary>
        /// A static field in a generic class is separate for each T, so every record type has its
        /// own counter, shared by all triggers of that type.
        /// </summary>
        private static int _idx = 1;

        public IdentityTrigger(ISterlingDatabaseInstance database)
        {
            // Continues after the highest stored key. For example, stored keys 1, 4 and 9 make the
            // next id 10. With an empty table the counter keeps its current value, which starts at
            // 1.
            if (database.Query<T, int>().Any()) {
                _idx = database.Query<T, int>().Max(key => key.Key) + 1;
            }
        }

        public override bool BeforeSave(T instance)
        {
            // Records with an id of 1 or more keep it, so saving them again updates the same key.
            if (instance.Id < 1) {
                instance.Id = _idx++;
            }
            return true;
        }

        public override void AfterSave(T instance)
        {
        }

        public override bool BeforeDelete(int key)
        {
            return true;
        }
    }
}
