/*
 * Keeps students in a private list that the constructor fills with six entries, each taking its id
 * and device addresses from the network config singleton. Students exposes that same list as a
 * queryable view, so queries see entries added later. Add finds its target list by reflecting over
 * this class's own fields and appends to it. Here the only list field holds Student, so
 * Add<Student> appends to it and any other type makes the lookup throw.
 */
namespace DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Drabevex.BagorMolot.Domain;
    using Drabevex.BagorMolot.Domain.Configs;

    internal class MemoryDataContext : IDataContext
    {
        /// <summary>
        /// This is the only List field on the class, and GetSet depends on that. A second field
        /// assignable to List of Student would make every Add&lt;Student&gt; throw.
        /// </summary>
        private readonly List<Student> students;

        public IQueryable<Student> Students
        {
            get
            {
                // AsQueryable wraps this list rather than copying it, so entries appended through
                // Add appear in later queries.
                return this.students.AsQueryable();
            }
        }

        /// <summary>
        /// The nested DeviceInfo = { ... } form sets properties on the DeviceInfo object each
        /// Student already holds instead of assigning a new one, so Student must create that object
        /// itself or this constructor throws.
        /// </summary>
        public MemoryDataContext()
        {
            this.students = new List<Student>
                {
                    new Student()
                    {
                        // Ids run from 1 to 6, and each student reads its own numbered config
                        // entries, for example IP_stud1 and Port_stud1 for id 1.
                        Id = 1,
                        DeviceInfo =
                        {
                            Ip = NetworkConfig.GetInstance().IP_stud1,
                            Port = NetworkConfig.GetInstance().Port_stud1,
                            BluetoothAddress =  NetworkConfig.GetInstance().Address_stud1,
                            BluetoothAddressT =  NetworkConfig.GetInstance().Address_stud1_Temp
                        }
                    },
                    new Student()
                    {
                        Id = 2,
                        DeviceInfo =
                        {
                            Ip = NetworkConfig.GetInstance().IP_stud2,
                            Port = NetworkConfig.GetInstance().Port_stud2,
                             BluetoothAddress =  NetworkConfig.GetInstance().Address_stud2,
                             BluetoothAddressT =  NetworkConfig.GetInstance().Address_stud2_Temp
                        }
                    },
                    new Student()
                    {
                        Id = 3,
                        DeviceInfo =
                        {
                            Ip = NetworkConfig.GetInstance().IP_stud3,
                            Port = NetworkConfig.GetInstance().Port_stud3,
                             BluetoothAddress =  NetworkConfig.GetInstance().Address_stud3,
                             BluetoothAddressT =  NetworkConfig.GetInstance().Address_stud3_Temp
                        }
                    },
                    new Student()
                    {
                        Id = 4,
                        DeviceInfo =
                        {
                            Ip = NetworkConfig.GetInstance().IP_stud4,
                            Port = NetworkConfig.GetInstance().Port_stud4,
                             BluetoothAddress =  NetworkConfig.GetInstance().Address_stud4,
                             BluetoothAddressT =  NetworkConfig.GetInstance().Address_stud4_Temp
                        }
                    },
                    new Student()
                    {
                        Id = 5,
                        DeviceInfo =
                        {
                            Ip = NetworkConfig.GetInstance().IP_stud5,
                            Port = NetworkConfig.GetInstance().Port_stud5,
                             BluetoothAddress =  NetworkConfig.GetInstance().Address_stud5,
                             BluetoothAddressT =  NetworkConfig.GetInstance().Address_stud5_Temp
                        }
                    },
                    new Student()
                    {
                        Id = 6,
                        DeviceInfo =
                        {
                            Ip = NetworkConfig.GetInstance().IP_stud6,
                            Port = NetworkConfig.GetInstance().Port_stud6,
                             BluetoothAddress =  NetworkConfig.GetInstance().Address_stud6,
                             BluetoothAddressT =  NetworkConfig.GetInstance().Address_stud6_Temp
                        }
                    }
                };
        }

        /// <summary>
        /// For T = Student the list found is the students field, so the new entity is visible
        /// through Students straight away.
        /// </summary>
        public void Add<T>(T entity)
        {
            var set = this.GetSet<T>();

            // A matching field whose value is not a List of T gives null here, which is
            // reported as an argument error.
            if (set != null)
            {
                set.Add(entity);
            }
            else
            {
                throw new ArgumentException("Set is not exist");
            }
        }

        public void Update<T>(T entity)
        {
        }

        /// <summary>
        /// Looks up, by reflection, the one instance field whose type can be assigned to List of
        /// T. Single throws when no such field or more than one exists, before the null check in
        /// Add is reached.
        /// </summary>
        private List<T> GetSet<T>()
        {
            // Both public and non-public instance fields are searched, but static fields are not,
            // so a list kept in a static field would never be found.
            return GetType()
                .GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Single(info => typeof(List<T>).IsAssignableFrom(info.FieldType))
                .GetValue(this) as List<T>;
        }
    }
}
