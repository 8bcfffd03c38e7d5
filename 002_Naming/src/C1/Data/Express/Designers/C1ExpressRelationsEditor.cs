/*
 * A collection editor that skips the standard collection dialog. It finds the C1ExpressConnection
 * behind the edited property, runs ExpressDesignActions.EditRelations on it and returns its
 * Relations collection. It returns null when no connection can be found.
 */
using System;
using System.ComponentModel.Design;

namespace C1.Data.Express.Designers
{
	public class C1ExpressRelationsEditor : System.ComponentModel.Design.CollectionEditor
	{
		public C1ExpressRelationsEditor(Type type):base(type)
		{
		}

		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			C1.Data.Express.C1ExpressConnection component=context.Instance as C1.Data.Express.C1ExpressConnection;

			if (component==null)
			{
				// Fallback for an instance that is not itself a connection: a property named
				// InternalExpressConnection is read through reflection.
				System.Reflection.PropertyInfo pi=context.Instance.GetType().GetProperty("InternalExpressConnection");
				if (pi!=null)
					component=pi.GetValue(context.Instance,new object[]{}) as C1.Data.Express.C1ExpressConnection;
			}
			if (component!=null)
			{
				ExpressDesignActions.EditRelations(component);
				return component.Relations;
			}
			return null;
		}

	} // class
}
