using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using Microsoft.CSharp;

using C1.Data.SchemaObjects;
using App.Data;

namespace C1.Data.Design
{
	/// <summary>
	/// Writes the data objects assembly of a schema: a C# file beside the assembly, then the
	/// assembly compiled from it. It holds a typed row class for each table (its name plus
	/// TableSuffix) and for each table view (its name plus TableViewSuffix), the views in a
	/// namespace of their data set with DataObjectsAssemblyFlags.DataSetNamespaces, or else named
	/// after their data set too. With DataObjectsAssemblyFlags.StaticNameFields every class also
	/// holds string constants naming its table or view, its fields and its relations.
	/// C1DataObjectsAssemblyManager, in the global namespace where the designer looks it up by
	/// name, gives the tables and views of a schema these row types.
	/// </summary>
	internal class SchemaFileWriter
	{
		#region fields

		/// <summary>
		/// The version keys of DataLibraryOptions and the assembly attributes they become.
		/// AssemblyInformationalVersion carries AssemblyVersion as the file's product version,
		/// which is what DataLibraryOptions.LoadVersionFromFile reads back as AssemblyVersion.
		/// </summary>
		private static readonly string[,] versionAttributes = new string[,]
		{
			{"AssemblyVersion", "AssemblyVersion"},
			{"AssemblyFileVersion", "AssemblyFileVersion"},
			{"AssemblyInformationalVersion", "AssemblyVersion"},
			{"AssemblyProduct", "ProductName"},
			{"AssemblyCompany", "CompanyName"},
			{"AssemblyCopyright", "LegalCopyright"},
			{"AssemblyTrademark", "LegalTrademark"},
			{"AssemblyDescription", "Description"}
		};

		private Schema _schema;
		private C1SchemaDef _schemaDef;
		private string _namespace;
		private string _path;
		private string _name;
		private DataLibraryOptions _options;
		private CSharpCodeProvider _provider = new CSharpCodeProvider();

		#endregion fields

		#region constructor

		/// <param name="schema">The schema the classes are made for.</param>
		/// <param name="schemaDef">The component holding it; its DataObjectsAssemblyFlags shape the classes.</param>
		/// <param name="guidName">The namespace of the classes, for example "App.Forms.DataObjects".</param>
		/// <param name="path">The folder of the assembly and its code file.</param>
		/// <param name="name">The file name of the assembly.</param>
		/// <param name="options">Version, key file and signing of the assembly.</param>
		internal SchemaFileWriter(Schema schema, C1SchemaDef schemaDef, string guidName, string path, string name, DataLibraryOptions options)
		{
			_schema = schema;
			_schemaDef = schemaDef;
			// Each part of the namespace is made an identifier too: a host may give a root class
			// name that is none, as one naming the class with its assembly.
			string[] parts = guidName.Split('.');
			for(int i = 0; i < parts.Length; i++)
				parts[i] = Identifier(parts[i]);
			_namespace = String.Join(".", parts);
			_path = path;
			_name = name;
			_options = options;
		}

		#endregion constructor

		#region methods

		/// <summary>
		/// Writes the code file (the assembly's name with the extension .cs) and compiles the
		/// assembly; the first compiler error is thrown.
		/// </summary>
		internal void GenerateAndCompileCodeFile()
		{
			if(_options.IncludeVersion)
			{
				// Reading the table fills in the version keys the options lack, both versions
				// 1.0.0.0, before the file version's revision is counted up.
				DataTable versionDefaults = _options.VersionInfoTable;
				_options.IncrementFileVersionRevision();
			}

			string codeFile = Path.Combine(_path, Path.GetFileNameWithoutExtension(_name) + ".cs");
			using(StreamWriter writer = new StreamWriter(codeFile, false, Encoding.UTF8))
			{
				WriteCode(new IndentedTextWriter(writer, "\t"));
			}

			CompilerParameters parameters = new CompilerParameters(
				new string[] {"System.dll", "System.Data.dll", typeof(C1DataRow).Assembly.Location},
				Path.Combine(_path, _name));
			CompilerResults results = _provider.CompileAssemblyFromFile(parameters, codeFile);
			foreach(CompilerError error in results.Errors)
			{
				if(!error.IsWarning)
					throw new C1DataException(error.ToString());
			}
		}

		private void WriteCode(IndentedTextWriter w)
		{
			bool nameFields = (_schemaDef.DataObjectsAssemblyFlags & DataObjectsAssemblyFlags.StaticNameFields) != 0;
			bool dataSetNamespaces = (_schemaDef.DataObjectsAssemblyFlags & DataObjectsAssemblyFlags.DataSetNamespaces) != 0;

			w.WriteLine("// The data objects of the schema of " + _schemaDef.Site.Name + ", written by its designer on each save of the schema.");
			w.WriteLine("using System.Reflection;");
			w.WriteLine();
			WriteAssemblyAttributes(w);

			#region the assembly manager
			w.WriteLine("public class " + DesignStrings.AssemblyManagerName);
			w.WriteLine("{");
			w.Indent++;
			w.WriteLine("public static void AssignRowTypes(C1.Data.SchemaObjects.Schema schema)");
			w.WriteLine("{");
			w.Indent++;
			foreach(Table table in _schema.Tables)
				w.WriteLine("schema.Tables[" + Literal(table.Name) + "].RowType = typeof(global::" + _namespace + "." + TableClassName(table) + ");");
			foreach(DataSetDef dataSet in _schema.DataSetDefs)
			{
				foreach(TableView view in dataSet.TableViews)
					w.WriteLine("schema.DataSetDefs[" + Literal(dataSet.Name) + "].TableViews[" + Literal(view.Name) + "].RowType = typeof(global::"
						+ _namespace + "." + (dataSetNamespaces ? Identifier(dataSet.Name) + "." : "") + ViewClassName(dataSet, view, dataSetNamespaces) + ");");
			}
			w.Indent--;
			w.WriteLine("}");
			w.Indent--;
			w.WriteLine("}");
			#endregion

			#region the tables
			w.WriteLine();
			w.WriteLine("namespace " + _namespace);
			w.WriteLine("{");
			w.Indent++;
			foreach(Table table in _schema.Tables)
			{
				ArrayList relations = new ArrayList();
				foreach(Relation relation in _schema.Relations)
				{
					if(relation.Parent == table || relation.Child == table)
						relations.Add(relation.Name);
				}
				WriteRowClass(w, TableClassName(table), "TableName", table.Name, table.Fields, relations, nameFields);
			}
			#endregion

			#region the table views
			foreach(DataSetDef dataSet in _schema.DataSetDefs)
			{
				if(dataSetNamespaces)
				{
					w.Indent--;
					w.WriteLine("}");
					w.WriteLine();
					w.WriteLine("namespace " + _namespace + "." + Identifier(dataSet.Name));
					w.WriteLine("{");
					w.Indent++;
				}
				foreach(TableView view in dataSet.TableViews)
				{
					ArrayList relations = new ArrayList();
					foreach(ViewRelation relation in dataSet.ViewRelations)
					{
						if(relation.Parent == view || relation.Child == view)
							relations.Add(relation.Name);
					}
					WriteRowClass(w, ViewClassName(dataSet, view, dataSetNamespaces), "TableViewName", view.Name, view.Fields, relations, nameFields);
				}
			}
			w.Indent--;
			w.WriteLine("}");
			#endregion
		}

		private void WriteAssemblyAttributes(IndentedTextWriter w)
		{
			if(_options.IncludeVersion)
			{
				for(int i = 0; i < versionAttributes.GetLength(0); i++)
				{
					object value = _options.VersionInfo[versionAttributes[i, 1]];
					if(value != null && value.ToString().Length > 0)
						w.WriteLine("[assembly: " + versionAttributes[i, 0] + "(" + Literal(value.ToString()) + ")]");
				}
			}
			if(_options.SnkFile.Length > 0)
				w.WriteLine("[assembly: AssemblyKeyFile(" + Literal(_options.SnkFile) + ")]");
			if(_options.DelaySigning)
				w.WriteLine("[assembly: AssemblyDelaySign(true)]");
			w.WriteLine();
		}

		/// <summary>
		/// A row class: the name constants, then a property of the field's type for each field,
		/// read and written through the row's indexer.
		/// </summary>
		private void WriteRowClass(IndentedTextWriter w, string className, string nameConstant, string name, IEnumerable fields, ArrayList relations, bool nameFields)
		{
			w.WriteLine("public class " + className + " : global::App.Data.C1DataRow");
			w.WriteLine("{");
			w.Indent++;
			if(nameFields)
			{
				w.WriteLine("public const string " + nameConstant + " = " + Literal(name) + ";");
				foreach(Field field in fields)
					w.WriteLine("public const string " + Identifier(field.Name) + "Field = " + Literal(field.Name) + ";");
				foreach(string relation in relations)
					w.WriteLine("public const string " + Identifier(relation) + "Relation = " + Literal(relation) + ";");
			}
			foreach(Field field in fields)
			{
				string type = _provider.GetTypeOutput(new CodeTypeReference(field.Type != null ? field.Type : typeof(object)));
				w.WriteLine("public " + type + " " + Identifier(field.Name));
				w.WriteLine("{");
				w.Indent++;
				w.WriteLine("get { return (" + type + ")this[" + Literal(field.Name) + "]; }");
				w.WriteLine("set { this[" + Literal(field.Name) + "] = value; }");
				w.Indent--;
				w.WriteLine("}");
			}
			w.Indent--;
			w.WriteLine("}");
		}

		private string TableClassName(Table table)
		{
			return Identifier(table.Name) + DesignStrings.TableSuffix;
		}

		/// <summary>
		/// Without a namespace per data set the data set's name leads, as views of different data
		/// sets may share a name.
		/// </summary>
		private string ViewClassName(DataSetDef dataSet, TableView view, bool dataSetNamespaces)
		{
			return (dataSetNamespaces ? "" : Identifier(dataSet.Name) + "_") + Identifier(view.Name) + DesignStrings.TableViewSuffix;
		}

		/// <summary>
		/// A schema name as a C# identifier: every character that is not a letter, digit or '_'
		/// becomes '_', a leading digit gets a '_' before it, and a keyword is escaped, so "Order
		/// Details" gives Order_Details.
		/// </summary>
		private string Identifier(string name)
		{
			StringBuilder identifier = new StringBuilder(name);
			for(int i = 0; i < identifier.Length; i++)
			{
				if(!Char.IsLetterOrDigit(identifier[i]))
					identifier[i] = '_';
			}
			if(identifier.Length == 0 || Char.IsDigit(identifier[0]))
				identifier.Insert(0, '_');
			return _provider.CreateEscapedIdentifier(identifier.ToString());
		}

		private string Literal(string text)
		{
			StringWriter literal = new StringWriter();
			_provider.GenerateCodeFromExpression(new CodePrimitiveExpression(text), literal, new CodeGeneratorOptions());
			return literal.ToString();
		}

		#endregion methods
	}
}
