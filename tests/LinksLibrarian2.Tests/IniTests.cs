/*
 * Tests the INI reader and field list. One test writes a small shortcut-style file to a temporary
 * path and checks how its lines are grouped into categories and fields; the other checks which
 * list operations raise the add and remove events.
 */
using System.IO;
using DralaLin.Code.INI;
using Xunit;

public class IniTests
{
	[Fact]
	public void ReadFile_ReadsCategoriesAndFieldsOfAUrlFile()
	{
		string file = Path.GetTempFileName();
		// Lines before the first category header are expected to be dropped. A value keeps
		// everything after the first equals sign. The last line shows the name losing its trailing
		// space while the value keeps its leading space and loses the trailing one.
		File.WriteAllLines(file, new string[] { "; a comment", "ignored=before any category", "[InternetShortcut]", "URL=http://127.0.0.1/a?x=1=2", "", "[Other]", "Name = Value " });
		IniFile ini = IniFile.ReadFile(file);
		Assert.Equal(2, ini.Categories.Count);
		Assert.Equal("InternetShortcut", ini.Categories[0].Name);
		Assert.Single(ini.Categories[0].Fields);
		Assert.Equal("URL", ini.Categories[0].Fields[0].Name);
		Assert.Equal("http://127.0.0.1/a?x=1=2", ini.Categories[0].Fields[0].Value);
		Assert.Equal("Name", ini.Categories[1].Fields[0].Name);
		Assert.Equal(" Value", ini.Categories[1].Fields[0].Value);
	}

	[Fact]
	public void Fields_RaiseAddedAndRemovedOnlyForRealChanges()
	{
		IniFields fields = new IniFields();
		IniField field = new IniField("a", "1");
		string seen = "";
		fields.OnFieldAdded += delegate(object sender, IniField f) { Assert.Same(fields, sender); seen += "+" + f.Name; };
		fields.OnFieldRemoved += delegate(object sender, IniField f) { seen += "-" + f.Name; };
		fields.Add(field);
		// Insert is expected to raise no event, so seen records only the Add and the first Remove;
		// removing the same field again throws instead of raising anything.
		fields.Insert(0, new IniField("b", "2"));
		fields.Remove(field);
		Assert.Throws<System.ArgumentException>(() => fields.Remove(field));
		Assert.Equal("+a-a", seen);
		Assert.Single(fields);
	}
}
