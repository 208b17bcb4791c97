using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace AdoXml_CS.Tests
{
	public class Form1Tests
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		static TextBox Box(Form1 form, string name)
		{
			return (TextBox)typeof(Form1).GetField(name, Private).GetValue(form);
		}

		[Fact]
		public void GoShowsTheDataSetAndTheRecordsetOfTheNamedTable()
		{
			Form1 form = new Form1();
			Box(form, "TableName").Text = "Staff";
			typeof(Form1).GetMethod("GoButton_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });

			// Every employee under the typed name, and the orders of 1998 only
			string dataSet = Box(form, "DataSetText").Text;
			Assert.Equal(3, Regex.Matches(dataSet, "<Staff>").Count);
			Assert.Equal(3, Regex.Matches(dataSet, "<Orders>").Count);
			Assert.DoesNotContain("10400", dataSet);

			// A row per employee and none for orders; notes, null in the first row, is in the schema once
			string recordset = Box(form, "RecordsetText").Text;
			Assert.Equal(3, Regex.Matches(recordset, "<z:row ").Count);
			Assert.DoesNotContain("orderid", recordset);
			Assert.Single(Regex.Matches(recordset, "<s:AttributeType name=\"notes\" rs:number=\"5\">"));
			Assert.Equal(File.ReadAllText("adorset.xml"), recordset);
		}
	}
}
