using System;
using System.IO;
using Progression;
using SettingsPackageLib;
using Xunit;

namespace BackEnd.Tests.SettingsPackageLib
{
    public class SettingsPackageTests
    {
        /// <summary>
        /// A unique file name per call keeps tests from reading each other's XML.
        /// </summary>
        static SettingsPackage Open(string xml)
        {
            string path = Path.Combine(Path.GetTempPath(), "spl-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, xml);
            SettingsPackage package = new SettingsPackage(path);
            package.OpenRead();
            return package;
        }

        [Fact]
        public void PackageXmlIsReadIntoFindersSettingsAndFeatures()
        {
            SettingsPackage package = Open(@"<Package Name='Editor' Category='Application' Type='Application' Version='2.1' Platforms='Windows|Linux'>
  <Find Method='AppFinder.dll'><Name>edit.exe</Name><OS>Linux</OS>
    <Location Type='File' SubType='Key' File='%home%/.edit'>x</Location>
    <VersionInformation Name='CompanyName'>Acme</VersionInformation>
    <Version Method='VersionFinder.dll'><Location>HKEY_CURRENT_USER\Software\Edit\Version</Location></Version></Find>
  <Order><Before>Desktop</Before><After>Mail</After></Order>
  <Features><Feature Name='Colors' Type='boolean' DefaultValue='false'/></Features>
  <Component><Name>EDIT.EXE</Name><Version>5</Version>
    <Setting Name='Width' Type='number' MigrateIfSet='Colors'>
      <Location Type='ini' File='/tmp/edit.ini' FileOverwrite='never' DataType='dword'>Main\Width</Location>
      <Default>80</Default><Transform Method='AbsoluteValue'>StandardTransform.dll</Transform>
      <Dictionary><Entry><Key>wide</Key><Value>120</Value></Entry></Dictionary></Setting>
    <SettingsList Name='Recent' Type='value'><Location SubType='subkey'>HKEY_CURRENT_USER\Software\Edit\Recent</Location></SettingsList>
    <Variable Name='varDir'><Default>/tmp</Default></Variable>
  </Component></Package>");

            Assert.Equal("Editor", package.Name);
            Assert.Equal(new Version(2, 1), package.Version);
            Assert.Equal(2, package.SupportedPlatforms.Length);

            PackageFind find = Assert.Single(package.Finders);
            Assert.Equal("AppFinder.dll", find.Method);
            Assert.Equal(new[] { "edit.exe" }, find.Names);
            Assert.Equal("Linux", find.OperatingSystem);
            PackageLocation findLocation = Assert.Single(find.Locations);
            // Type and SubType come back lower-cased: "File" as "file", "Key" as "key".
            Assert.Equal("file", findLocation.Type);
            Assert.Equal("key", findLocation.SubType);
            Assert.Equal("%home%/.edit", findLocation.File);
            Assert.Equal("Acme", Assert.Single(find.VersionInformation).Value);
            // A location with no Type whose text starts with HKEY_ reads as "registry".
            Assert.Equal("registry", Assert.Single(Assert.Single(find.VersionFinders).Locations).Type);
            Assert.Equal(new[] { "Desktop" }, package.Order.Before);
            Assert.Equal(new[] { "Mail" }, package.Order.After);

            PackageFeature feature = Assert.Single(package.Features);
            Assert.Equal("Colors", feature.Name);
            Assert.Equal("boolean", feature.Type);
            Assert.Equal("false", feature.DefaultValue);

            PackageComponent component = Assert.Single(package.Components);
            // Component names are lower-cased: EDIT.EXE reads as edit.exe.
            Assert.True(component.Names[0] == "edit.exe");
            // The one-part version "5" reads back as 5 with minor 0x7ffffffe, which is
            // Int32.MaxValue - 1.
            Assert.Equal(new Version(5, 0x7ffffffe), Assert.Single(component.Versions));
            IScopedItem[] items = component.ScopedItems;
            // Scoped items keep document order: setting, settings list, variable.
            Assert.Equal(3, items.Length);

            PackageSetting setting = Assert.IsType<PackageSetting>(items[0]);
            // The location's DataType 'dword' decides the setting type, not Type='number'.
            Assert.Equal(PackageSetting.SettingTypeEnum.DWORD, setting.Type);
            Assert.Equal("Colors", setting.MigrateIfSet);
            PackageLocation location = Assert.Single(setting.Locations);
            Assert.Equal("ini", location.Type);
            // An ini location without a SubType reads as "value".
            Assert.Equal("value", location.SubType);
            Assert.Equal(@"Main\Width", location.Location);
            Assert.Equal("dword", location.DataType);
            Assert.Equal(OverwriteOption.Never, location.FileOverwrite);
            Assert.Equal("80", Assert.Single(setting.DefaultValues).Value);
            Assert.Equal("AbsoluteValue", setting.Transform.Method);
            Assert.Equal("StandardTransform.dll", setting.Transform.Transform);
            PackageDictionaryEntry entry = Assert.Single(setting.Dictionary.Entries);
            Assert.Equal("wide", entry.Key);
            Assert.Equal("120", entry.Value);

            PackageSettingsList list = Assert.IsType<PackageSettingsList>(items[1]);
            // SettingsList Type='value' maps to Data.
            Assert.Equal(PackageSettingsList.SettingsListType.Data, list.Type);
            Assert.Equal("subkey", list.Locations[0].SubType);
            // No Type is given; the HKEY path makes it "registry".
            Assert.Equal("registry", list.Locations[0].Type);

            PackageVariable variable = Assert.IsType<PackageVariable>(items[2]);
            Assert.Equal("/tmp", variable.DefaultValues[0].Value);
        }

        [Fact]
        public void BadVersionGivesPackageExceptionWithItsMessage()
        {
            SettingsPackage package = Open("<Package Name='x' Version='two'/>");
            // A bad version throws only when Version is read, not at OpenRead.
            PackageException e = Assert.Throws<PackageException>(() => package.Version);
            Assert.Contains("bad version", e.Message);
        }
    }
}
