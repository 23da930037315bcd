/*
 * Round-trips objects through hidden form fields using reflection. SerializeListToForm writes a
 * count field, then for each object adds an entry to a DropDownList and a hidden field, and
 * finally stores a default template object under number -1. Each hidden field holds Name|value|
 * pairs for every instance property. On postback, ReAddHiddenFields recreates the hidden controls
 * from the posted keys so later lookups find them. LoadObjectFromForm builds an object from
 * prefixed form variables, and also finds names nested inside $-separated naming-container keys.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Collections.Specialized;
using System.Globalization;

namespace Pridavex.SB.ServerInclude
{
    public class Serializer
    {
        /// <summary>
        /// A hidden field ID is the prefix, the form ID, the separator and a number. For form f1
        /// and number 5 this gives Serialized_f1_Number5, and the template gets
        /// Serialized_f1_Number-1.
        /// </summary>
        public const string SerializedFieldPrefix = "Serialized_";
        public const string SerializedFieldNumberSeparator = "_Number";

        public static void SerializeListToForm<T>(
            IList<T> listOfObjectsToSerialize,
            HtmlForm formToSerializeTo,
            DropDownList listToSerializeOptionsTo,
            string namePropertyPerObject,
            string valuePropertyPerObject,
            bool isPostBack,
            UpdatePanel updatePanelForHiddenFields)
        {
            HiddenField numberOfObjectsField = new HiddenField();
            // Named NumberOf plus the form ID plus Serialized, e.g. NumberOff1Serialized. An
            // existing field is updated in place rather than added a second time.
            numberOfObjectsField.ID = string.Format("NumberOf{0}Serialized", formToSerializeTo.ID);
            numberOfObjectsField.Value = Convert.ToString(listOfObjectsToSerialize.Count, CultureInfo.InvariantCulture);

            Control existingControl = formToSerializeTo.FindControl(numberOfObjectsField.ID);
            if (existingControl != null && existingControl is HiddenField)
            {
                ((HiddenField)existingControl).Value = numberOfObjectsField.Value;
            }
            else
            {
                formToSerializeTo.Controls.Add(numberOfObjectsField);
            }

            object objectToSerialize;

            foreach (T item in listOfObjectsToSerialize)
            {
                objectToSerialize = item;
                // Passes no submitted values, so on postback only the empty-selection branch of
                // SerializeObjectToForm applies.
                SerializeObjectToForm(objectToSerialize,
                    formToSerializeTo,
                    null,
                    listToSerializeOptionsTo,
                    namePropertyPerObject,
                    valuePropertyPerObject,
                    isPostBack,
                    updatePanelForHiddenFields);
            }

            // Activator.CreateInstance needs a public parameterless constructor on T. The default
            // instance is stored under number -1 as a template.
            SerializeObjectToHiddenField(Activator.CreateInstance(typeof(T)),
                                         -1,
                                         formToSerializeTo,
                                         updatePanelForHiddenFields);
        }

        /// <summary>
        /// The value property's text must parse as an int, or int.Parse throws FormatException. A
        /// positive number becomes the field number and anything else becomes -1. For example,
        /// value 7 off postback adds the item (name, 7) and stores the object in field 7 without
        /// touching the selection.
        /// </summary>
        public static void SerializeObjectToForm(
            object objectToSerialize,
            HtmlForm formToSerializeTo,
            NameValueCollection submittedFormValues,
            DropDownList listToSerializeOptionsTo,
            string namePropertyPerObject,
            string valuePropertyPerObject,
            bool isPostBack,
            UpdatePanel updatePanelForHiddenFields)
        {
            Type type = objectToSerialize.GetType();

            BindingFlags bindingFlags = 
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty;

            string name = Convert.ToString(type.InvokeMember(namePropertyPerObject, bindingFlags, null, objectToSerialize, null), CultureInfo.InvariantCulture);
            string value = Convert.ToString(type.InvokeMember(valuePropertyPerObject, bindingFlags, null, objectToSerialize, null), CultureInfo.InvariantCulture);
            int number = int.Parse(value);
            int fieldNumber = number > 0 ? number : -1;

            if (isPostBack)
            {
                string valueToLookFor = null;
                if (submittedFormValues != null)
                {
                    valueToLookFor = submittedFormValues[listToSerializeOptionsTo.ID];
                }

                // With no submitted selection, an empty list is left untouched. Otherwise the item
                // is added if missing and the field number becomes the raw value, so 0 gives field
                // 0 rather than -1.
                if (valueToLookFor == null || valueToLookFor == string.Empty)
                {
                    if (listToSerializeOptionsTo.Items.Count == 0)
                    {
                        // Don't do anything
                    }
                    else
                    {
                        if (listToSerializeOptionsTo.Items.FindByValue(value) == null)
                        {
                            listToSerializeOptionsTo.Items.Add(new ListItem(name, value));
                        }

                        fieldNumber = int.Parse(value);
                    }
                }
                else
                {
                    ListItem itemToFind = null;

                    // The first item whose value equals the posted selection is overwritten with
                    // this object's name and value.
                    foreach (ListItem item in listToSerializeOptionsTo.Items)
                    {
                        if (item.Value == valueToLookFor)
                        {
                            itemToFind = item;
                            break;
                        }
                    }

                    if (itemToFind != null)
                    {
                        itemToFind.Text = name;
                        itemToFind.Value = value;

                        fieldNumber = int.Parse(value);
                    }
                }
            }

            // Off postback, every object adds an item, even one already listed; on postback, only
            // an object still numbered -1 does. For example, a postback with an empty list and
            // value 0 keeps -1 and adds the item.
            if (fieldNumber == -1 || (! isPostBack))
            {
                listToSerializeOptionsTo.Items.Add(new ListItem(name, value));
            }

            if (isPostBack)
            {
                // On postback the selection follows this object, so when several objects pass
                // through, the last one wins.
                listToSerializeOptionsTo.SelectedValue = value;
            }

            SerializeObjectToHiddenField(objectToSerialize,
                                         fieldNumber,
                                         formToSerializeTo,
                                         updatePanelForHiddenFields);
        }

        /// <summary>
        /// The type needs a parameterless constructor. Each property is matched to the form
        /// variable named prefix plus property name. Properties with no posted value keep their
        /// defaults, except bool, which becomes false, matching an unchecked checkbox that posts
        /// nothing.
        /// </summary>
        public static object LoadObjectFromForm(
            Type typeOfObjectToLoad,
            NameValueCollection formVariables,
            string prefixForFormControls)
        {
            object objectToReturn = Activator.CreateInstance(typeOfObjectToLoad);

            BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

            PropertyInfo[] properties = typeOfObjectToLoad.GetProperties(bf | BindingFlags.GetProperty);

            foreach (PropertyInfo property in properties)
            {
                string formParameterName = string.Format("{0}{1}", prefixForFormControls, property.Name);
                string formParameterValue = GetPossiblyNameSpacedFormVariable(formVariables, formParameterName);

                if (formParameterValue != null || property.PropertyType == typeof(Boolean))
                {
                    object valueToUse = null;

                    if (property.PropertyType == typeof(string))
                    {
                        valueToUse = formParameterValue;
                    }
                    else if (property.PropertyType == typeof(bool))
                    {
                        if (formParameterValue == null)
                        {
                            valueToUse = false;
                        }
                        else
                        {
                            string lowerCaseFormParameterValue = formParameterValue.ToLower();

                            // Matching is done after lowering, so 'On', 'YES' and '1' all give
                            // true; any other text, such as 'false' or '0', gives false.
                            valueToUse = lowerCaseFormParameterValue == "t" ||
                                         lowerCaseFormParameterValue == "true" ||
                                         lowerCaseFormParameterValue == "on" ||
                                         lowerCaseFormParameterValue == "y" ||
                                         lowerCaseFormParameterValue == "yes" ||
                                         lowerCaseFormParameterValue == "1";
                        }
                    }
                    else if (property.PropertyType == typeof(int))
                    {
                        // An empty string leaves the property unset. Any other text must be an
                        // invariant-culture integer, or Convert.ToInt32 throws.
                        if (formParameterValue != string.Empty)
                        {
                            valueToUse = Convert.ToInt32(formParameterValue, CultureInfo.InvariantCulture);
                        }
                    }
                    else if (property.PropertyType.BaseType == typeof(Enum))
                    {
                        // Enum.Parse here is case-sensitive and throws on an empty or unknown
                        // name.
                        valueToUse = Enum.Parse(property.PropertyType, formParameterValue);
                    }
                    else
                    {
                        // If no value can't assume that sure what to do with it
                    }

                    if (valueToUse != null)
                    {
                        // Any property that receives a value must have a setter, or InvokeMember
                        // throws.
                        typeOfObjectToLoad.InvokeMember(property.Name,
                                                        bf | BindingFlags.SetProperty,
                                                        null,
                                                        objectToReturn,
                                                        new object[] { valueToUse });
                    }
                }
            }

            return objectToReturn;
        }

        /// <summary>
        /// Tries the exact name first, then any key in which the name appears as a whole
        /// $-delimited segment. For example, Foo matches ctl00$Main$Foo because $ctl00$Main$Foo$
        /// contains $Foo$, but it does not match ctl00$Main$FooBar. The first matching key in
        /// collection order wins.
        /// </summary>
        protected static string GetPossiblyNameSpacedFormVariable(
            NameValueCollection formVariables,
            string variableName)
        {
            string toReturn = formVariables[variableName];

            if (toReturn == null)
            {
                string stringToFind = string.Format("${0}$", variableName);

                foreach (string key in formVariables.Keys)
                {
                    string keyToSearchIn = string.Format("${0}$", key);

                    if (keyToSearchIn.IndexOf(stringToFind) > -1)
                    {
                        return formVariables[key];
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Recreates, with empty values, one hidden field for each posted key that starts with the
        /// form's serialized prefix, then re-adds the count field. For example, key
        /// Serialized_f1_Number-1 yields number -1 and rebuilds the same ID. A missing count
        /// variable converts to 0.
        /// </summary>
        public static void ReAddHiddenFields(
            HtmlForm formToSerializeTo,
            NameValueCollection formVariables,
            UpdatePanel updatePanelForHiddenFields)
        {
            string hiddenNumberIdName = string.Format("NumberOf{0}Serialized", formToSerializeTo.ID);
            int numberOfObjectsToDeserialize = Convert.ToInt32(formVariables[hiddenNumberIdName], CultureInfo.InvariantCulture);

            NameObjectCollectionBase.KeysCollection formKeys = formVariables.Keys;

            string stringToFind = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", 
                                                SerializedFieldPrefix, formToSerializeTo.ID, SerializedFieldNumberSeparator);

            foreach (string key in formKeys)
            {
                if (key != null && key.StartsWith(stringToFind))
                {
                    // The text after the prefix must be an integer, or int.Parse throws.
                    int fieldNumber = int.Parse(key.Substring(stringToFind.Length));

                    HiddenField fieldToSerializeTo = new HiddenField();

                    fieldToSerializeTo.ID = HiddenFieldNameGenerator(formToSerializeTo.ID, fieldNumber);

                    if (updatePanelForHiddenFields == null)
                    {
                        formToSerializeTo.Controls.Add(fieldToSerializeTo);
                    }
                    else
                    {
                        updatePanelForHiddenFields.ContentTemplateContainer.Controls.Add(fieldToSerializeTo);
                    }
                }
            }

            HiddenField numberOfObjectsField = new HiddenField();
            numberOfObjectsField.ID = hiddenNumberIdName;
            numberOfObjectsField.Value = Convert.ToString(numberOfObjectsToDeserialize, CultureInfo.InvariantCulture);

            // The count field always goes into the form itself, even when an update panel holds
            // the numbered fields.
            formToSerializeTo.Controls.Add(numberOfObjectsField);
        }        

        protected static string HiddenFieldNameGenerator(string prefix, int number)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}", 
                                 SerializedFieldPrefix, prefix, SerializedFieldNumberSeparator, number);
        }

        /// <summary>
        /// Reuses a hidden field with the generated ID when the form's FindControl finds one.
        /// Otherwise it creates the field in the update panel's template container if one is given,
        /// or else directly in the form.
        /// </summary>
        protected static void SerializeObjectToHiddenField(
            object objectToSerialize,
            int fieldNumber,
            HtmlForm formToSerializeTo,
            UpdatePanel updatePanelForHiddenFields)
        {
            string hiddenControlName = HiddenFieldNameGenerator(formToSerializeTo.ID, fieldNumber);

            HiddenField hiddenField = null;

            Control existingControl = formToSerializeTo.FindControl(hiddenControlName);
            if (existingControl is HiddenField)
            {
                hiddenField = (HiddenField)existingControl;
            }

            if (hiddenField == null)
            {
                hiddenField = new HiddenField();

                hiddenField.ID = hiddenControlName;

                if (updatePanelForHiddenFields == null)
                {
                    formToSerializeTo.Controls.Add(hiddenField);
                }
                else
                {
                    updatePanelForHiddenFields.ContentTemplateContainer.Controls.Add(hiddenField);
                }
            }

            SerializeObjectToHiddenField(objectToSerialize, hiddenField);
        }

        /// <summary>
        /// Writes Name|value| for each instance property, public and non-public, in the order
        /// GetProperties returns them; null values become empty text. For example, Id 3 and Name a
        /// give Id|3|Name|a|.
        /// </summary>
        protected static void SerializeObjectToHiddenField(
            object objectToSerialize,
            HiddenField fieldToSerializeTo)
        {
            System.Text.StringBuilder serializedObject = new System.Text.StringBuilder();
            Type typeToSerialize = objectToSerialize.GetType();

            BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty;
            PropertyInfo[] properties = typeToSerialize.GetProperties(bf);

            foreach (PropertyInfo property in properties)
            {
                serializedObject.Append(property.Name);
                serializedObject.Append('|');

                object potentialPropertyValue =
                    typeToSerialize.InvokeMember(property.Name, bf, null, objectToSerialize, null);

                serializedObject.Append(Convert.ToString(potentialPropertyValue, CultureInfo.InvariantCulture));
                serializedObject.Append('|');
            }

            fieldToSerializeTo.Value = serializedObject.ToString();
        }
    }
}
