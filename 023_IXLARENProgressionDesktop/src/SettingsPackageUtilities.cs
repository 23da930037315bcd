using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.Text;

using IXLAREN.Domain;
using IXLAREN.Annotations;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;


namespace IXLAREN.ProgressionDesktop
{
    public class SettingsPackageUtilities
    {
        private const string replacementToken = "%";
        private const string xmlResourcePath = "IXLAREN.ProgressionDesktop.XMLResources";
        private const string driveDictionaryMoniker = "DriveDictionary.xml";
        private const string systemPathDictionaryMoniker = "SystemPathDictionary.xml";

        //main fields
        private object dataModel;
        private string profileName;
        private string xmlTemplateProfile;

        private string baseDirectory;
        private int id;
        private string enumerationTag = "";
        private ZipOutputStream pnpStream;

        //simple constructor to create instances with one data model only (the most common use)
        //the profileName is derived from the data model class name
        public SettingsPackageUtilities(string baseDirectory, object dataModel, int id)
        {
            profileName = dataModel.GetType().Name;
            xmlTemplateProfile = profileName;

            this.dataModel = dataModel;
            this.id = id;
            this.baseDirectory = baseDirectory;
        }

        /// <summary>
        /// maximum constructor to create an instance when there is a profileName and/or XML template that is different than the data model name
        /// </summary>
        public SettingsPackageUtilities(string baseDirectory, object dataModel, string profileName, string xmlTemplateProfile, int id)
        {
            this.profileName = profileName;
            this.xmlTemplateProfile = xmlTemplateProfile;
            this.dataModel = dataModel;
            this.id = id;
            this.baseDirectory = baseDirectory;
        }

        public string GeneratePNPFileName()
        {
            Directory.CreateDirectory(baseDirectory);
            return string.Format("{0}\\{1}{2}.pnp", baseDirectory, profileName, id);
        }

        //given an abstract value, determine what the value is and look it up in the dataModel.
        public string LookupValue(string value, Object queryObject)
        {
            // Only values wrapped in the token on both ends, such as "%Name%", are looked up as
            // properties; any other text is copied unchanged.
            if (value.StartsWith(replacementToken) && value.EndsWith(replacementToken))
            {
                // Replace strips every "%", not just the outer pair, so "%A%B%" looks up property
                // "AB".
                value = value.Replace(replacementToken, "");
                // The property name must exist on the runtime type of queryObject; an unknown name
                // gives a null PropertyInfo and the next line throws.
                PropertyInfo pi = queryObject.GetType().GetProperty(value);
                MethodInfo getValue = pi.GetGetMethod();
                object val = getValue.Invoke(queryObject, null);

                //determine if the PropertyInfo has a Attributes that implements the IIxlarenAnnotation interface
                object[] attributes = pi.GetCustomAttributes(false);
                if (attributes.Length > 0)
                {
                    // The first IIxlarenAnnotation found wins; later annotations on the same property
                    // are ignored.
                    foreach (Object att in attributes)
                    {
                        //if there is a IXLAREN Annotation, use it
                        if (att is IIxlarenAnnotation)
                        {
                            //returning value derived from conversion routine
                            IIxlarenAnnotation ixlarenAnnotation = (IIxlarenAnnotation)att;
                            return ixlarenAnnotation.ConvertValue<object>(val);
                        }
                    }
                }

                //if we get this far, there are no IXLAREN Annotations - there is no conversion routine - we're returning
                //normalized value
                return val == null ? "" : val.ToString();
            }
            else
            {
                //returning raw text
                return value;
            }
        }


        //quick method whereby we only need to specify an enumeration tag
        public string ToXMLString(string enumerationTag)
        {
            // The tag is stored on the instance, so later calls to the parameterless overload keep
            // using it.
            this.enumerationTag = enumerationTag;
            return ToXMLString();
        }


        public string ToXMLString()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The resource name is "IXLAREN.ProgressionDesktop.XMLResources.<template>.xml"; a
            // missing resource gives a null stream and the reader fails.
            Stream XMLStream = assembly.GetManifestResourceStream(
                string.Format("{0}.{1}.xml", xmlResourcePath, xmlTemplateProfile));

            XmlReader xmlTemplateReader = null;
            xmlTemplateReader = XmlReader.Create(XMLStream);

            MemoryStream memoryStream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            // UTF8Encoding(false) writes no byte order mark, so the decoded string does not begin
            // with one.
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;

            XmlWriter xmlOutputWriter = XmlWriter.Create(memoryStream, settings);

            while (xmlTemplateReader.Read())
            {
                // MoveToContent skips comments, whitespace and the declaration, so only elements,
                // text and end tags reach the switch.
                xmlTemplateReader.MoveToContent();

                if (xmlTemplateReader.EOF)
                {
                    break;
                }

                switch (xmlTemplateReader.NodeType)
                {
                    case XmlNodeType.Element:
                        string tagName = xmlTemplateReader.Name;
                        // The start tag is written before the enumeration check, so the container
                        // body is expanded inside the tag that was just opened.
                        WriteXmlElementNode(xmlTemplateReader, xmlOutputWriter, dataModel);

                        //match enumeration tag for IProfileSetting containers
                        if (enumerationTag != "" && tagName == enumerationTag)
                        {
                            //validate that there's a profile to get datamodels from
                            if (dataModel is IProfileSettingsContainer)
                            {
                                ReadProfileSettingsContainer(xmlTemplateReader, xmlOutputWriter, dataModel);
                            }
                        }
                        break;

                    case XmlNodeType.Text:
                        xmlOutputWriter.WriteValue(LookupValue(xmlTemplateReader.Value, dataModel));
                        break;

                    case XmlNodeType.EndElement:
                        xmlOutputWriter.WriteEndElement();
                        break;

                    case XmlNodeType.Attribute:
                        break;
                }
            }

            XMLStream.Close();
            xmlTemplateReader.Close();

            xmlOutputWriter.Flush();
            xmlOutputWriter.Close();

            // GetBuffer can be longer than the data written, so only Length bytes are decoded.
            string retString = System.Text.Encoding.UTF8.GetString(memoryStream.GetBuffer(), 0, (int) memoryStream.Length);
            memoryStream.Close();

            return retString;
        }

        private void ReadProfileSettingsContainer(XmlReader xmlTemplateReader, XmlWriter xmlOutputWriter, Object queryObject)
        {
            // Steps past the container start tag so the reader sits on its first child.
            xmlTemplateReader.Read();
            
            ICollection collection = ((IProfileSettingsContainer) queryObject).GetSettingsCollection();

            //read on until root tag (switch enumeration tag) is found and terminate
            if (collection.Count == 0)
            {
                // With no settings, the template child is skipped and only the container end tag
                // is written.
                do
                {
                    xmlTemplateReader.MoveToContent();

                    if (xmlTemplateReader.EOF) return;

                    if (xmlTemplateReader.Name == enumerationTag && xmlTemplateReader.NodeType == XmlNodeType.EndElement)
                    {
                        xmlOutputWriter.WriteEndElement();
                        return;
                    }
                } while (xmlTemplateReader.Read());
            }
            else
            {
                //move template reader to the next node - which should be a node that denotes 
                //a setting instance or a string - this is the element in which we'll enumerate on.
                xmlTemplateReader.MoveToContent();
                // ReadOuterXml captures the single child element that serves as the per-item
                // template and moves the reader past it.
                string xmlWrapper = xmlTemplateReader.ReadOuterXml();

                // Each item is rendered from a fresh copy of that fragment; with three settings,
                // three instances are written.
                foreach (Object modelPackage in collection)
                {
                    // A new reader per item is needed because an XmlReader cannot be rewound.
                    Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlWrapper));
                    XmlReader modelReader = XmlReader.Create(stream);

                    WriteCollection(modelReader, xmlOutputWriter, modelPackage);

                    stream.Close();
                    modelReader.Close();
                }
            }
        }

        private void WriteXmlElementNode(XmlReader xmlTemplateReader, XmlWriter xmlOutputWriter, Object queryObject)
        {
            // Only the start tag is written here; the matching WriteEndElement comes when the
            // reader reaches the end tag, or below for a self-closing element, which has none.
            bool isEmptyElement = xmlTemplateReader.IsEmptyElement;
            xmlOutputWriter.WriteStartElement(xmlTemplateReader.Name);

            //write attributes
            if (xmlTemplateReader.HasAttributes)
            {
                for (int i = 0; i < xmlTemplateReader.AttributeCount; i++)
                {
                    xmlTemplateReader.MoveToAttribute(i);

                    xmlOutputWriter.WriteStartAttribute(xmlTemplateReader.Name);
                    // Attribute values go through LookupValue, so "%Prop%" placeholders are filled
                    // in attributes as well as in text.
                    xmlOutputWriter.WriteValue(LookupValue(xmlTemplateReader.Value, queryObject));
                    xmlOutputWriter.WriteEndAttribute();
                }
            }
            if (isEmptyElement)
                xmlOutputWriter.WriteEndElement();
        }

        private void WriteCollection(XmlReader xmlTemplateReader, XmlWriter xmlOutputWriter, Object queryObject)
        {
            xmlTemplateReader.MoveToContent();
            // The outermost element name marks where this fragment ends, so nested elements of the
            // same name are not told apart.
            string endTag = xmlTemplateReader.Name;

            do
            {
                xmlTemplateReader.MoveToContent();

                if (xmlTemplateReader.EOF) return;

                if (xmlTemplateReader.Name == endTag && xmlTemplateReader.NodeType == XmlNodeType.EndElement)
                {
                    xmlOutputWriter.WriteEndElement();
                    return;
                }

                switch (xmlTemplateReader.NodeType)
                {
                    case XmlNodeType.Element:
                        WriteXmlElementNode(xmlTemplateReader, xmlOutputWriter, queryObject);
                        break;

                    case XmlNodeType.Text:
                        xmlOutputWriter.WriteValue(LookupValue(xmlTemplateReader.Value, queryObject));
                        break;

                    case XmlNodeType.EndElement:
                        xmlOutputWriter.WriteEndElement();
                        break;

                    case XmlNodeType.Attribute:
                        break;
                }
            } while (xmlTemplateReader.Read());
        }

        public void StartPNP(string pnpFileName, PNPFileType typeOfPNP)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            //begin pnp stream
            pnpStream = new ZipOutputStream(File.Create(pnpFileName));
            // Level 9 is the highest compression SharpZipLib supports.
            pnpStream.SetLevel(9);

            Stream storedSettings = null;
            // Only the three listed package types have stored settings; any other value leaves the
            // stream null and the call below throws.
            switch (typeOfPNP)
            {
                case PNPFileType.PowerProfile:
                {   
                    storedSettings = assembly.GetManifestResourceStream(
                        string.Format("{0}.PowerProfileStoredSettings.xml", xmlResourcePath));
                } 
                break;

                case PNPFileType.DriveMappingProfile:
                {
                    storedSettings = assembly.GetManifestResourceStream(
                        string.Format("{0}.MappedDriveProfileStoredSettings.xml", xmlResourcePath));
                }
                break;

                case PNPFileType.PrintersProfile:
                {
                    storedSettings = assembly.GetManifestResourceStream(
                        string.Format("{0}.PrintersProfileStoredSettings.xml", xmlResourcePath));
                }
                break;
            }

            // Stored settings and the drive dictionary go at the root of the package.
            AddStreamToPNP(storedSettings, "StoredSettings.xml", "");
            storedSettings.Close();

            Stream driveDictionary = assembly.GetManifestResourceStream(xmlResourcePath + "." + driveDictionaryMoniker);
            Stream systemPathDictionary = assembly.GetManifestResourceStream(
                xmlResourcePath + "." + systemPathDictionaryMoniker);

            AddStreamToPNP(driveDictionary, driveDictionaryMoniker, "");
            // The system path dictionary lives under the "PridavexUser/" folder inside the
            // package.
            AddStreamToPNP(systemPathDictionary, systemPathDictionaryMoniker, "PridavexUser/");

            driveDictionary.Close();
            systemPathDictionary.Close();
        }

        public void EndPNP()
        {
            if (pnpStream == null)
                throw new IOException("Trying to close pnp without having created the stream.");

            // Finish writes the zip central directory; without it the package file is not a
            // readable archive.
            pnpStream.Finish();
            pnpStream.Close();
            // Clearing the field makes any later add or end call throw until StartPNP runs again.
            pnpStream = null;
        }

        public void AddFileToPNP(string sourceFile, string fileNameToUseInPNP, string pathInPNP)
        {
            if (pnpStream == null)
                throw new IOException("Trying to add file to pnp without having created the stream.");

            FileStream fileStream = File.OpenRead(sourceFile);
            AddStreamToPNP(fileStream, fileNameToUseInPNP, pathInPNP);
            fileStream.Close();
        }


        public void AddFileToPNP(string sourceFile, string pathInPNP)
        {
            AddFileToPNP(sourceFile, Path.GetFileName(sourceFile), pathInPNP);
        }

        public void AddStringToPNP(string dataToAdd, string fileName, string pathInPNP)
        {
            if (pnpStream == null)
                throw new IOException("Trying to add data to pnp without having created the stream.");

            Stream dataAsStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(dataToAdd));

            AddStreamToPNP(dataAsStream, fileName, pathInPNP);
            dataAsStream.Close();
        }

        public void AddStreamToPNP(Stream stream, string fileName, string pathInPNP)
        {
            if (pnpStream == null)
                throw new IOException("Trying to add data to pnp without having created the pnp stream.");

            Crc32 crc32 = new Crc32();

            // The path prefix must end in "/" to form a folder, as in "PridavexUser/" + name.
            ZipEntry newZipFileEntry = new ZipEntry(pathInPNP + fileName);

            newZipFileEntry.DateTime = DateTime.Now;
            //write file to memory
            byte[] buffer = new byte[stream.Length];

            // Reads from the current position in one call; a stream that was already read from, or
            // a short read, leaves part of the buffer as zeros.
            stream.Read(buffer, 0, buffer.Length);
            newZipFileEntry.Size = stream.Length;

            crc32.Reset();
            crc32.Update(buffer);

            // Size and CRC are set before PutNextEntry so the header carries them up front.
            newZipFileEntry.Crc = crc32.Value;

            //put file to output stream
            pnpStream.PutNextEntry(newZipFileEntry);
            pnpStream.Write(buffer, 0, buffer.Length);
            pnpStream.Flush();
        }
    }
}
