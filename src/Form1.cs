/*
 * Builds a window that loads employee rows and their orders from SQL Server into one DataSet
 * joined by an employeeid relation, then shows two XML views of that data side by side. All the
 * work runs in the button's click handler: the DataSet's own XML fills the left box, and an XSLT
 * result, written to a file and read back, fills the right box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Xml;
using System.Xml.Xsl;
using System.IO;

namespace AdoXml_CS
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button GoButton;
		private System.Windows.Forms.TextBox RecordsetText;
		private System.Windows.Forms.TextBox DataSetText;
		private System.Windows.Forms.TextBox TableName;
		private System.Windows.Forms.Label label1;

		public Form1()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{ 
			this.GoButton = new System.Windows.Forms.Button();
			this.RecordsetText = new System.Windows.Forms.TextBox();
			this.DataSetText = new System.Windows.Forms.TextBox();
			this.TableName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// GoButton
			// 
			this.GoButton.Location = new System.Drawing.Point(256, 16);
			this.GoButton.Name = "GoButton";
			this.GoButton.Size = new System.Drawing.Size(128, 20);
			this.GoButton.TabIndex = 0;
			this.GoButton.Text = "Go...";
			this.GoButton.Click += new System.EventHandler(this.GoButton_Click);
			// 
			// RecordsetText
			// 
			this.RecordsetText.BackColor = System.Drawing.SystemColors.Info;
			this.RecordsetText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.RecordsetText.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.RecordsetText.Location = new System.Drawing.Point(264, 48);
			this.RecordsetText.Multiline = true;
			this.RecordsetText.Name = "RecordsetText";
			this.RecordsetText.ReadOnly = true;
			this.RecordsetText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.RecordsetText.Size = new System.Drawing.Size(472, 312);
			this.RecordsetText.TabIndex = 1;
			this.RecordsetText.Text = "";
			this.RecordsetText.WordWrap = false;
			// 
			// DataSetText
			// 
			this.DataSetText.BackColor = System.Drawing.Color.WhiteSmoke;
			this.DataSetText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.DataSetText.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.DataSetText.Location = new System.Drawing.Point(8, 48);
			this.DataSetText.Multiline = true;
			this.DataSetText.Name = "DataSetText";
			this.DataSetText.ReadOnly = true;
			this.DataSetText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.DataSetText.Size = new System.Drawing.Size(256, 312);
			this.DataSetText.TabIndex = 2;
			this.DataSetText.Text = "";
			this.DataSetText.WordWrap = false;
			// 
			// TableName
			// 
			this.TableName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TableName.Location = new System.Drawing.Point(96, 16);
			this.TableName.Name = "TableName";
			this.TableName.Size = new System.Drawing.Size(152, 20);
			this.TableName.TabIndex = 3;
			this.TableName.Text = "Employees";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 23);
			this.label1.TabIndex = 4;
			this.label1.Text = "TableName ";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(738, 367);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	 this.label1,
																																	 this.TableName,
																																	 this.DataSetText,
																																	 this.RecordsetText,
																																	 this.GoButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.Text = "DataSet-2-Recordset XML Converter";
			this.ResumeLayout(false);

		}

		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		private void GoButton_Click(object sender, System.EventArgs e)
		{
			XslTransform xslt = new XslTransform();
			xslt.Load("ado.xsl");
			
			// A missing "northwind" entry makes the indexer return null, so this line throws.
			string connStr = ConfigurationManager.ConnectionStrings["northwind"].ConnectionString;
			string sql = "SELECT employeeid, firstname, lastname, title, notes FROM employees";
			SqlDataAdapter da = new SqlDataAdapter(sql, connStr);
			DataSet ds = new DataSet("Northwind");
			
			// Get employees
			da.Fill(ds, TableName.Text);
			
			// Get orders
			sql = "SELECT employeeid, orderid FROM orders WHERE year(orderdate)=1998";
			da = new SqlDataAdapter(sql, connStr);
			da.Fill(ds, "Orders");
			
			// Get one-to-many relationships
			DataRelation rel = new DataRelation("Emp2Orders", 
				ds.Tables[0].Columns["employeeid"],
				ds.Tables["Orders"].Columns["employeeid"]);
			// Both tables must be filled first; Tables[0] is whatever name the user typed.
			ds.Relations.Add(rel);
			
			// Show DataSet
			DataSetText.Text = ds.GetXml();

			// Create an xml data doc and an xml text writer to get our text file
			XmlDataDocument doc = new XmlDataDocument(ds);
			XmlTextWriter writer = new XmlTextWriter("adorset.xml", null);
			writer.Formatting = Formatting.Indented;
			
			// Pass a parameter for the table name defined in the XSLT document
			XsltArgumentList args = new XsltArgumentList();
			// Passes that same table name, with an empty namespace, to the stylesheet's TableName
			// parameter.
			args.AddParam("TableName", "", ds.Tables[0].TableName);
			xslt.Transform(doc, args, writer);
			// Closing flushes the file before it is reopened and read below.
			writer.Close();
			
			// Read the new XML document file
			StreamReader reader = new StreamReader("adorset.xml");
			string xml = reader.ReadToEnd();
			reader.Close();
			RecordsetText.Text = xml;
		}
	}
}
