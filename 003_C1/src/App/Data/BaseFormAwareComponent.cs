using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
#if DEBUG
#endif

namespace App.Data
{
    /// <summary>
    /// The Form-Aware Base Class
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), Designer("C1.Data.Design.BaseFormAwareDesigner, C1.Data.Design")]
    public abstract class BaseFormAwareComponent : BaseComponent
    {
        private System.Windows.Forms.Control bindingContextCtrl;
        private System.Windows.Forms.Form form;
        private System.Windows.Forms.BindingContext bindingContext;

        // Methods
        protected override void Dispose(bool disposing)
        {
            this.BindingContextCtrl = null;
            base.Dispose(disposing);
        }


        protected virtual void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            return;
        }


        protected virtual void OnFormClosed(object sender, System.EventArgs e)
        {
            return;
        }


        private void OnUserControlLoad(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Control control = this.BindingContextCtrl;
            this.BindingContextCtrl = null;
            this.BindingContextCtrl = control;
            return;
        }


        // Properties
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public System.Windows.Forms.Control BindingContextCtrl
        {
            get
            { return this.bindingContextCtrl; }
            set
            {
                bool designMode = base.DesignMode;
                if ((designMode == false))
                {
                    if ((this.bindingContextCtrl != null))
                    {
                        this.bindingContextCtrl.BindingContextChanged -= new System.EventHandler(this.OnBindingContextChanged);
                    }
                    if ((this.form != null))
                    {
                        this.form.Closed -= new System.EventHandler(this.OnFormClosed);
                    }
                    else
                    {
                        System.Windows.Forms.UserControl userControl = (this.bindingContextCtrl as System.Windows.Forms.UserControl);
                        if ((userControl != null))
                        {
                            userControl.Load -= new System.EventHandler(this.OnUserControlLoad);
                        }
                    }
                }
                this.bindingContextCtrl = value;
                if ((designMode == false))
                {
                    this.form = (this.bindingContextCtrl as System.Windows.Forms.Form);
                    System.Windows.Forms.ContainerControl container = null;
                    if ((this.form == null))
                    {
                        container = (this.bindingContextCtrl as System.Windows.Forms.ContainerControl);
                        if ((container != null))
                        {
                            this.form = container.ParentForm;
                        }
                    }
                    if ((this.bindingContextCtrl != null))
                    {
                        this.bindingContextCtrl.BindingContextChanged += new System.EventHandler(this.OnBindingContextChanged);
                    }
                    if ((this.form != null))
                    {
                        this.form.Closed += new System.EventHandler(this.OnFormClosed);
                    }
                    else
                    {
                        System.Windows.Forms.UserControl loadedControl = (this.bindingContextCtrl as System.Windows.Forms.UserControl);
                        if ((loadedControl != null))
                        {
                            loadedControl.Load += new System.EventHandler(this.OnUserControlLoad);
                        }
                    }
                }
                return;
            }
        }

        protected bool ShouldSerializeBindingContextCtrl()
        {
            return (this.bindingContextCtrl != null);
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.BindingContext BindingContext
        {
            get
            {
                if ((this.bindingContext != null))
                {
                    return this.bindingContext;
                }
                if ((this.bindingContextCtrl != null))
                {
                    return this.bindingContextCtrl.BindingContext;
                }
                return null;
            }
            set
            {
                this.bindingContext = value;
                this.OnBindingContextChanged(null, null);
                return;
            }
        }
    }
}
