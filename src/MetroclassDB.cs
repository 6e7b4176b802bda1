/*
 * Sets up the Sterling database that holds courses and homework, each keyed by its integer Id. The
 * database name and the table list come from overriding base class members.
 */
using System;
using System.Collections.Generic;
using Wintellect.Sterling;
using Wintellect.Sterling.Database;

namespace Metroclass
{
    public class MetroclassDB : BaseDatabaseInstance
    {
        
        public override string Name
        {
            get { return "Metroclass Database"; }
        }

        protected override List<ITableDefinition> RegisterTables()
        {
            // Each WithIndex gives an index a name and picks the property it stores beside the int
            // key; the second generic argument is that property's type.
            return new List<ITableDefinition>
                {
                    CreateTableDefinition<Course, int>(c => c.Id).WithIndex<Course, int, int>("Course_Day", c => c.Day)
                        .WithIndex<Course, string, int>("Course_Name", c => c.Name),

                    CreateTableDefinition<Homework, int>(c => c.Id).WithIndex<Homework, bool, int>("Homework_IsCompleted", h => h.IsCompleted)
                        .WithIndex<Homework, DateTime, int>("Homework_DueDate", h => h.DueDate)
                        .WithIndex<Homework, DateTime, int>("Homework_CreateDate", h => h.CreateDate)
                };
        }
    }
}
