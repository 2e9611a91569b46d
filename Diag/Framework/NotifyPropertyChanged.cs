/*
 * Base class for objects that raise PropertyChanged and also notify every property that depends on
 * the changed one, directly or through a chain of DependsOn attributes. The dependency map is
 * built by reflection on the first notification that has a subscriber. It is cached in a static
 * dictionary keyed by the type's assembly-qualified name, under a lock, so all instances of a type
 * share one map. Set assigns a field and notifies only when the value actually differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Provides a base class for all objects that report property changes.
    /// </summary>
    /// <remarks>
    /// This class has been aggregated from all variants located in the SFM and Neutral library, using
    /// the lates model as reflected by SFM. This version produces notification indexes versus the
    /// other two variants, and will report changed properties based on dependencies specified in the 
    /// DependsOn attribute.
    /// </remarks>
    public abstract class NotifyPropertyChanged : IPropertyChanged, INotifyPropertyChanged, IOnPropertyChanged
    {
        #region INotifyPropertyChanged Support Code

        #region DependentProperties
        /// <summary>
        /// Maps a trigger property to the properties to notify when it changes. Inside
        /// MapDependencies, the local triggers dictionary holds the reverse: each property mapped
        /// to what it depends on.
        /// </summary>
        Dictionary<string, HashSet<string>> _dependencies;
        static Dictionary<string, Dictionary<string, HashSet<string>>> _saved_dependencies = new Dictionary<string, Dictionary<string, HashSet<string>>>();
        void MapDependencies()
        {
            var type = GetType();
            lock (_saved_dependencies)
            {
                // A cached map is shared by every instance of the type, so it must not be changed
                // once stored.
                if (_saved_dependencies.TryGetValue(type.AssemblyQualifiedName, out _dependencies) == true)
                    return;

                _dependencies = new Dictionary<string, HashSet<string>>();
                var triggers = new Dictionary<string, HashSet<string>>();

                foreach (var property in type.GetProperties())
                {
                    var dependson_attribs = property.GetCustomAttributes(typeof(DependsOnAttribute), false);
                    foreach (DependsOnAttribute attrib in dependson_attribs)
                    {
                        foreach (var dependent_property in attrib.Properties)
                        {
                            AddDependency(property.Name, dependent_property, triggers);
                        }
                    }
                }
                // Removing self-entries stops a property from ever re-raising its own
                // notification.
                foreach (var dependency in _dependencies)
                {
                    dependency.Value.Remove(dependency.Key);
                }

                _saved_dependencies[type.AssemblyQualifiedName] = _dependencies;
            }
        }

        void AddDependency(string property, string trigger, Dictionary<string, HashSet<string>> triggers)
        {
            if (property == trigger)
                return;

            var trigger_props = GetOrCreate(triggers, property);
            // If this pair is already recorded, return early, which stops dependency cycles from
            // recursing without end.
            if (trigger_props.Contains(trigger))
                //avoid infinite recursion due to dependency cycles
                return;
            trigger_props.Add(trigger);

            var refreshable_props = GetOrCreate(_dependencies, trigger);
            refreshable_props.Add(property);

            // Example: B has [DependsOn("A")] and C has [DependsOn("B")]. AddDependency(C, B)
            // finds that B's triggers include A, so it adds C to the A entry. Changing A then
            // raises both B and C.
            var indirect_refreshables = Get(_dependencies, property) ?? new HashSet<string>();
            var indirect_triggers = Get(triggers, trigger) ?? new HashSet<string>();

            foreach (var indirect_trigger in indirect_triggers)
            {
                if (property == indirect_trigger)
                    continue;
                trigger_props.Add(indirect_trigger);
                // Indexing without GetOrCreate relies on every name in a triggers set also having
                // a _dependencies entry, which each addition in this method keeps true.
                _dependencies[indirect_trigger].Add(property);
            }

            // Properties that already depend on this property now also depend on the trigger and
            // on the trigger's own triggers.
            foreach (var indirect_refreshable in indirect_refreshables)
            {
                var props = triggers[indirect_refreshable];

                if (trigger != indirect_refreshable)
                {
                    //avoid dependencies of itself
                    refreshable_props.Add(indirect_refreshable);
                    props.Add(trigger);
                }

                foreach (var indirect_trigger in indirect_triggers)
                {
                    if (indirect_trigger == indirect_refreshable)
                        continue;
                    _dependencies[indirect_trigger].Add(indirect_refreshable);
                    props.Add(indirect_trigger);
                }
            }
        }

        HashSet<string> GetOrCreate(Dictionary<string, HashSet<string>> dict, string key)
        {
            HashSet<string> set;
            if (dict.TryGetValue(key, out set) == false)
            {
                set = new HashSet<string>();
                dict[key] = set;
            }
            return set;
        }

        HashSet<string> Get(Dictionary<string, HashSet<string>> dict, string key)
        {
            HashSet<string> set;
            if (dict.TryGetValue(key, out set) == false)
                return null;
            return set;
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called to raise the notification, and notify subscribers of any dependent properties.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                // The map is built lazily, and only when there is at least one subscriber.
                if (this._dependencies == null)
                    MapDependencies();

                // The named property is raised first, then each dependent in HashSet order, which
                // has no set sequence.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                HashSet<string> dependencies;

                if (this._dependencies.TryGetValue(propertyName, out dependencies))
                {
                    foreach (var dependency in dependencies)
                        PropertyChanged(this, new PropertyChangedEventArgs(dependency));
                }
            }
        }
        protected void Set<T>(string name, ref T field, T value) where T : IEquatable<T>
        {
            var do_set = false;
            // A null field with a null value counts as unchanged; otherwise Equals decides. For
            // example, assigning "x" over "x" raises nothing.
            if (field == null)
                if (value == null)
                    do_set = false;
                else
                    do_set = true;
            else //field != null
                do_set = !field.Equals(value);
            if (do_set)
            {
                field = value;
                OnPropertyChanged(name);
            }
        }

        #endregion
    }
}
