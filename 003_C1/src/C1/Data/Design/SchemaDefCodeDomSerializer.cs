/*
 * A designer serializer that lets the serializer registered for Component produce the statements,
 * then appends assignments that reload schema XML from resources. For a sited C1SchemaDef, it
 * first writes SerializedSchemaXML and SerializedDesignTimeOptionsXML to resources under keys of
 * the form "siteName.PropertyName". It then emits assignments of GetSchemaFromResources and
 * GetDesignTimeOptionsFromResources results to those properties.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Resources;
using System.CodeDom;

using App.Data;
using C1.Data.SchemaObjects;

namespace C1.Data.Design
{
	public class SchemaDefCodeDomSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, object codeObj)
		{
			// Deserialization is delegated entirely to the Component serializer.
			CodeDomSerializer s = SelectSerializer(manager);
			return s.Deserialize(manager, codeObj);
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			IComponent comp = value as IComponent;
			CodeDomSerializer s = SelectSerializer(manager);
			object serialized = s.Serialize(manager, value);

			// Values that are not components, or have no site, get the plain base output with no
			// resource statements.
			if (comp == null || comp.Site == null)
			return serialized;

			// The appended statements rely on the base serializer returning a
			// CodeStatementCollection.
			CodeStatementCollection stmtsC1SchemaDef = serialized as CodeStatementCollection;
			if (comp is C1SchemaDef)
			{
				SerializeResource(manager, comp.Site.Name + ".SerializedSchemaXML", ((C1SchemaDef)comp).SerializedSchemaXML);
				SerializeResource(manager, comp.Site.Name + ".SerializedDesignTimeOptionsXML", ((C1SchemaDef)comp).SerializedDesignTimeOptionsXML);
			}

			CodeExpression invExp;

			// This SerializedSchemaXML assignment is emitted for every sited component, although
			// only a C1SchemaDef has its XML written to resources above.
			invExp = SerializeToRM(manager, comp, "GetSchemaFromResources");

			CodeThisReferenceExpression thisRefExp = new CodeThisReferenceExpression();
			CodePropertyReferenceExpression fieldRefExp = 
				new CodePropertyReferenceExpression(thisRefExp, comp.Site.Name);		
			CodePropertyReferenceExpression fieldSerSchemaXml = 
				new CodePropertyReferenceExpression(fieldRefExp, "SerializedSchemaXML");
			CodeAssignStatement assignStatement = new CodeAssignStatement(fieldSerSchemaXml, invExp);
			stmtsC1SchemaDef.Add(assignStatement);

			if (comp is C1SchemaDef)
			{
				invExp = SerializeToRM(manager, comp, "GetDesignTimeOptionsFromResources");

				thisRefExp = new CodeThisReferenceExpression();
				fieldRefExp = new CodePropertyReferenceExpression(thisRefExp, comp.Site.Name);		
				fieldSerSchemaXml = 
					new CodePropertyReferenceExpression(fieldRefExp, "SerializedDesignTimeOptionsXML");
				CodeAssignStatement assignStatement1 = new CodeAssignStatement(fieldSerSchemaXml, invExp);

				stmtsC1SchemaDef.Add(assignStatement1);
			}

			return stmtsC1SchemaDef;
		}

		CodeDomSerializer SelectSerializer(IDesignerSerializationManager manager)
		{
			return (CodeDomSerializer)manager.GetSerializer(typeof(System.ComponentModel.Component),
				typeof(CodeDomSerializer));
		}

		/// <summary>
		/// Builds the expression component.methodName(resources, "siteName", this), where resources
		/// names a variable the generated code is expected to declare.
		/// </summary>
		CodeExpression SerializeToRM(IDesignerSerializationManager manager, IComponent comp, string methodName)
		{
			CodeVariableReferenceExpression resVar =
				new CodeVariableReferenceExpression("resources");

			CodePrimitiveExpression resName =
				new CodePrimitiveExpression(comp.Site.Name);

			CodeThisReferenceExpression thisVar = new CodeThisReferenceExpression();

			// Create a method-invoke expression that invokes the given method
			CodeExpression target = SerializeToReferenceExpression(manager, comp);
			CodeMethodReferenceExpression methodRef =
				new CodeMethodReferenceExpression(target, methodName);
			CodeMethodInvokeExpression res =
				new CodeMethodInvokeExpression(methodRef);

			// Add the arguments
			res.Parameters.Add(resVar);
			res.Parameters.Add(resName);
			res.Parameters.Add(thisVar);

			return res;
		}

		public SchemaDefCodeDomSerializer() : base()
		{

		}
	}
}
