/*
 * Converts editor data into domain and JSON-export shapes. Map(PropertySetUI) builds a domain
 * PropertySet from only the selected properties, and copies each string with SafeClone so the
 * result holds its own string instances. Map(ClassData, mode) builds a ClassToJson stamped with
 * the current UTC time, keeps only the property sets whose names start with the prefix the mode
 * selects, and copies names, URIs, data types, definitions, descriptions and available-value names
 * into arrays sized up front.
 */
using RaldaDor.bsDDEditorApplication.Entities;
using RaldaDor.bsDDEditorDomain.Entities;
using RaldaDor.bsDDEditorApplication.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaldaDor.bsDDEditorApplication.Services
{
    public class MapperService
    {
        public static PropertySet Map(PropertySetUI propertySetUI)
        {

            var properties = new List<Property>();
            // Unselected properties are dropped, so a set with none selected maps to a PropertySet
            // with an empty list.
            foreach (var property in propertySetUI.Properties)
            {
                if (property.Selected)
                {
                    var listOfAvailableValueData = new List<PropertyAvailableValueData>();
                    // A null AvailableValues becomes an empty list in the domain Property, never
                    // null.
                    if(property.AvailableValues != null)
                    {
                        foreach(var availableValue in property.AvailableValues)
                        {
                            listOfAvailableValueData.Add(new PropertyAvailableValueData(availableValue.Name.SafeClone(), availableValue.Description.SafeClone()));
                        }
                    }
                    
                    // DataType must not be null because its Name is read; the constructor always
                    // creates one. Only that name is exported, and the available values come from
                    // the property's own list built above.
                    properties.Add(new Property
                    {
                        Name = property.Name.SafeClone(),
                        Uri = property.Uri.SafeClone(),
                        DataType = property.DataType.Name.SafeClone(),
                        PropertyValueKind = property.PropertyValueKind.SafeClone(),
                        Definition = property.Definition.SafeClone(),
                        Description = property.Description.SafeClone(),
                        AvailableValues = listOfAvailableValueData
                    });
                }
            }
            var propertySet = new PropertySet(propertySetUI.Name.SafeClone(), properties);

            return propertySet;
        }
        /// <summary>
        /// Selects the filter prefix: Properties keeps sets named "Pset_…", and Quantities keeps
        /// sets named "Qto_…".
        /// </summary>
        public enum ClassToJsonMode
        {
            Properties,
            Quantities
        }
        public static ClassToJson Map(ClassData classData, ClassToJsonMode mode)
        {
            var classToJson = new ClassToJson() { };
            classToJson.Date = DateTime.UtcNow.ToString("o");
            classToJson.ClassName = classData.Name;
            classToJson.ClassUri = classData.Uri;
            // The prefix test is case-sensitive. For example, with Quantities, sets "Qto_Dims" and
            // "Pset_Common" leave only "Qto_Dims", and "pset_x" is dropped in both modes. A set
            // with a null Name would throw.
            var filteredPropertySets = classData.PropertySets.Where(e => e.Name.StartsWith(mode == ClassToJsonMode.Properties ? "Pset_" : "Qto_")).ToList();
            // An empty filter result gives a zero-length array, which HasPropertySets reports as
            // false.
            classToJson.PropertySets = new PropertySetToJson[filteredPropertySets.Count()];
            for (int i = 0; i < classToJson.PropertySets.Length; i++)
            {
                var propertySet = filteredPropertySets[i];
                var propertySetToJson = new PropertySetToJson() { };

                propertySetToJson.Name = propertySet.Name;
                // Count is read from propertySet.Properties and from each property's
                // AvailableValues, so they must be non-null; empty lists give empty arrays.
                // PropertyValueKind is not copied into the JSON.
                propertySetToJson.Properties = new PropertyToJson[propertySet.Properties.Count];
                for (int j = 0; j < propertySetToJson.Properties.Length; j++)
                {
                    var property = propertySet.Properties[j];
                    var propertyToJson = new PropertyToJson() { };

                    propertyToJson.Name = property.Name;
                    propertyToJson.PropertyUri = property.Uri;
                    propertyToJson.DataType = property.DataType;
                    propertyToJson.Definition = property.Definition;
                    propertyToJson.Description = property.Description;
                    propertyToJson.AvailableValues = new AvailableValueToJson[property.AvailableValues.Count];
                    for (int k = 0; k < propertyToJson.AvailableValues.Length; k++)
                    {
                        var availableValue = property.AvailableValues[k];
                        var availableValueToJson = new AvailableValueToJson() { };
                        availableValueToJson.Name = availableValue.Name;
                        propertyToJson.AvailableValues[k] = availableValueToJson;
                    }

                    propertySetToJson.Properties[j] = propertyToJson;
                }

                classToJson.PropertySets[i] = propertySetToJson;
            }

            return classToJson;
        }
    }
}
