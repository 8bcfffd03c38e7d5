using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.ComponentModel;
using C1.Data;
using C1.Data.Express;
using App.Data;

namespace C1.Data.Design
{
	/// <summary>
	/// Serializes schema components, storing their XML data in resources and
	/// generating code that reads it back from the resources.
	/// </summary>
	public class SchemaDefCodeDomSerializer : CodeDomSerializer
	{
		/// <summary>
		/// Deserializes the given codeObj given a manager.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object codeObj)
		{
			// Deserialization goes through the base component serializer. The generated resource
			// reads are plain assignments that it handles like any other statement.
			return GetBaseComponentCodeDomSerializer(manager).Deserialize(manager, codeObj);
        }

		/// <summary>
		/// Custom serialization implementation for the schema components. In
		/// Serialize we get a CodeStatementCollection back from the base serializer.
		/// We then insert statments to serialize the XML data separately and add
		/// this to the statement collection.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value) 
		{
            IComponent component = value as IComponent;
			// Base output is produced before the site check, so components without a site still
			// get the standard code.
			object serializedData = GetBaseComponentCodeDomSerializer(manager).Serialize(manager, value);

			// if the component or its site is null, there is no use entering this method.
			//
			if (component == null || component.Site == null)
				return serializedData;

			// The base serializer is expected to return a statement collection. The Add calls
			// below rely on that.
			CodeStatementCollection collection = serializedData as CodeStatementCollection;

			// serialize the schemaXML first.
			if (component is C1SchemaDef)
			{
				// The resource key is site name plus property name, for example
				// "table1.SerializedSchemaXML". Site names are unique within a container, so
				// components on one form never share a key.
				this.SerializeResource(manager, component.Site.Name + ".SerializedSchemaXML", (component as C1SchemaDef).SerializedSchemaXML);
				// serialize the design time options.
				//
				this.SerializeResource(manager, component.Site.Name + ".SerializedDesignTimeOptionsXML", (component as C1SchemaDef).SerializedDesignTimeOptionsXML);
			}
			else if (component is C1ExpressTable)
			{
				C1ExpressTable et = (component as C1ExpressTable);
				this.SerializeResource(manager, component.Site.Name + ".SerializedSchemaXML", et.SerializedSchemaXML);
			}
			else if (component is C1ExpressConnection)
			{
				C1ExpressConnection ec = (component as C1ExpressConnection);
				this.SerializeResource(manager, component.Site.Name + ".SerializedSchemaXML", ec.SerializedSchemaXML);
			}

			// This emits code like this.table1.SerializedSchemaXML =
			// table1.GetSchemaFromResources(resources, "table1", this).
			CodeExpression getSchemaXMLExpression = GenerateResourceCodeDomExpression(manager, component, "GetSchemaFromResources");
			CodeThisReferenceExpression refThis1 = new CodeThisReferenceExpression();
			CodePropertyReferenceExpression refProperty1 = new CodePropertyReferenceExpression(refThis1, component.Site.Name);
			CodePropertyReferenceExpression refProperty12 = new CodePropertyReferenceExpression(refProperty1, "SerializedSchemaXML");
			CodeAssignStatement assignStatement1 = new CodeAssignStatement(refProperty12, getSchemaXMLExpression);
			collection.Add(assignStatement1);

			// serialize the options
			//
			if (component is C1SchemaDef)
			{
				// Only schema definitions carry design-time options, so only they get this second
				// read-back assignment.
				CodeExpression getDesignTimeXMLExpression = GenerateResourceCodeDomExpression(manager, component, "GetDesignTimeOptionsFromResources");
				CodeThisReferenceExpression refThis2 = new CodeThisReferenceExpression();
				CodePropertyReferenceExpression refProperty2 = new CodePropertyReferenceExpression(refThis2, component.Site.Name);
				CodePropertyReferenceExpression refProperty22 = new CodePropertyReferenceExpression(refProperty2, "SerializedDesignTimeOptionsXML");
				CodeAssignStatement assignStatement = new CodeAssignStatement(refProperty22, getDesignTimeXMLExpression);
				collection.Add(assignStatement);
			}
			return collection;
		}

		/// <summary>
		/// Helper method, supplies the base serializer object. This is the serializer that
		/// will serialize everything that is not XML related.
		/// </summary>
		private CodeDomSerializer GetBaseComponentCodeDomSerializer(IDesignerSerializationManager manager)
		{
			// This is the serializer registered for Component, not this type. Delegating to it
			// reuses the standard property code without recursing into this serializer.
			return ((CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer)));
		}

		// Create the component.methodName(resources, siteName, this) expression.
		private CodeExpression GenerateResourceCodeDomExpression(IDesignerSerializationManager manager, IComponent value, string methodName) 
		{
			// Find our resource manager
			CodeVariableReferenceExpression resourcesRef = new CodeVariableReferenceExpression("resources");
			// Create our site name parameter
			CodePrimitiveExpression siteArg = new CodePrimitiveExpression(value.Site.Name);
			// Find our "this" reference parameter
			CodeThisReferenceExpression thisRef = new CodeThisReferenceExpression();
			// look up our serialized expression
			CodeExpression firstParam = SerializeToReferenceExpression(manager, value);
			// And create the call to our object
			CodeMethodReferenceExpression first = new CodeMethodReferenceExpression(firstParam, methodName);
			// The generated call passes, in this order, a local named "resources", the site name
			// and the root object. The surrounding generated method must declare "resources".
			CodeMethodInvokeExpression returnValue = new CodeMethodInvokeExpression(first, new CodeExpression[] {});
			returnValue.Parameters.Add(resourcesRef);
			returnValue.Parameters.Add(siteArg);
			returnValue.Parameters.Add(thisRef);

			return returnValue;
		}
	}
}
