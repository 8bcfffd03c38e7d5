using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace C1.Data.Tests
{
    public class BindingTests
    {
        [Fact]
        public void DetailGridFollowsTheMasterAndEditsGoThroughTheBindings()
        {
            var ds = new Shop().Filled();
            using (var form = new Form())
            {
                var master = new DataGridView { Dock = DockStyle.Top };
                var detail = new DataGridView { Dock = DockStyle.Fill };
                form.Controls.Add(detail);
                form.Controls.Add(master);
                ds.BindingContextCtrl = form;
                master.DataSource = ds;
                master.DataMember = "_Customers";
                detail.DataSource = ds;
                detail.DataMember = "_Customers.CustOrders";
                form.Show();
                Application.DoEvents();
                var customers = (CurrencyManager)form.BindingContext[ds, "_Customers"];
                var orders = (CurrencyManager)form.BindingContext[ds, "_Customers.CustOrders"];
                var shown = new List<string>();
                var positions = new List<string>();
                ds.PositionChanged += (s, e) => positions.Add(e.DataMember);
                for (int position = 0; position < 3; position++)
                {
                    customers.Position = position;
                    Application.DoEvents();
                    shown.Add(Cells(detail, "OrderID"));
                }
                Assert.Equal(new[] { "10 11", "12", "13 14" }, shown);
                Assert.Equal(new[] { "_Customers", "_Customers" }, positions);

                customers.Position = 1;
                customers.GetItemProperties()["Name"].SetValue(customers.Current, "Bobby");
                customers.EndCurrentEdit();
                orders.AddNew();
                PropertyDescriptorCollection fields = orders.GetItemProperties();
                fields["OrderID"].SetValue(orders.Current, 40);
                fields["Qty"].SetValue(orders.Current, 2);
                orders.EndCurrentEdit();
                Application.DoEvents();
                Assert.Equal("Bobby", ds.TableViews["Customers"].Rows[1]["Name"]);
                Assert.Equal("Ann Bobby Cid", Cells(master, "Name"));
                Assert.Equal("2 2", Cells(detail, "CustomerID"));
                Assert.Equal("12 40", Cells(detail, "OrderID"));
            }
        }

        [Fact]
        public void DeferredRefreshOfABoundListOutsideAnyChangeResetsItAtOnce()
        {
            var ds = new Shop().Filled();
            using (var form = new Form())
            {
                ds.BindingContextCtrl = form;
                var orders = (App.Data.InternalView)((CurrencyManager)form.BindingContext[ds, "_Customers.CustOrders"]).List;
                var changes = new List<ListChangedType>();
                orders.ListChanged += (s, e) => changes.Add(e.ListChangedType);

                orders.Refresh(true);

                Assert.Equal(ListChangedType.Reset, Assert.Single(changes));
            }
        }

        static string Cells(DataGridView grid, string column)
        {
            return string.Join(" ", grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[column].Value));
        }
    }
}
