/*
 * Collects the string forms of the values of an object's cmis:secondaryObjectTypeIds property; it
 * returns an empty list when the property is absent or has no values.
 */
using System.Linq;
using System.Collections.Generic;
using DotCMIS.Client;

namespace jalteRex.DotCMIS
{
    public static class SecondaryTypeUtils
    {
        public static List<string> GetSecondaryTypeValues(ICmisObject uploadedObject)
        {
            var secondaryTypeValues = new List<string>();
            foreach (var secondaryType in uploadedObject.Properties.Where(currentProperty => currentProperty.Id == "cmis:secondaryObjectTypeIds"))
            {
                if (secondaryType.Values != null)
                {
                    secondaryTypeValues.AddRange(secondaryType.Values.Select(currentValue => currentValue.ToString()));
                }
            }
            return secondaryTypeValues;
        }
    }
}
