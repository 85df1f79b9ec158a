using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.data;
using lib.info;
using lib.util;

namespace obmeno.common
{
    /// <summary>
    /// The product lookup: a dialog listing the products of the lookup "Lookup." + product key, in
    /// the markets of the lookup "Lookup." + exchange key; the chosen product's row comes back.
    /// </summary>
    public class ViewLookupProduct : Form
    {
        private readonly bool m_isUniqueByCode;
        private readonly DataGridView m_grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            MultiSelect = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
        };
        private string m_exchangeKey = "EXCHANGE";
        private string m_productKey = "PRODUCT";

        /// <summary>a_isUniqueByCode: the codes are unique across markets, so every market's products are listed.</summary>
        public ViewLookupProduct(bool a_isUniqueByCode)
        {
            m_isUniqueByCode = a_isUniqueByCode;
            Text = "Product";
            ClientSize = new Size(480, 320);
            StartPosition = FormStartPosition.CenterParent;
            Button l_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            AcceptButton = l_ok;
            m_grid.CellDoubleClick += (sender, e) => DialogResult = DialogResult.OK;
            Controls.Add(m_grid);
            Controls.Add(l_ok);
        }

        public void setLookupExchangeKey(string a_key)
        {
            m_exchangeKey = a_key;
        }

        public void setLookupProductKey(string a_key)
        {
            m_productKey = a_key;
        }

        /// <summary>Shows the products of a_exchangeCode's market (every market when it is empty); null when none is chosen.</summary>
        public DataRow showLookup(Control a_owner, string a_exchangeCode)
        {
            HashSet<string> l_exchanges = new HashSet<string>();
            foreach (DataRow l_row in ClientInfo.CurrentDBEngine.retrieveTable("Lookup." + m_exchangeKey, new ParameterRow()).Rows)
            {
                l_exchanges.Add(l_row[0].ToString());
            }

            ParameterRow l_param = new ParameterRow();
            l_param.addParameter("exchange_code", m_isUniqueByCode || Library.isEmpty(a_exchangeCode) ? "%" : a_exchangeCode);
            DataTable l_products = ClientInfo.CurrentDBEngine.retrieveTable("Lookup." + m_productKey, l_param);
            DataTable l_shown = l_products.Clone();
            foreach (DataRow l_row in l_products.Rows)
            {
                if (l_exchanges.Contains(l_row["exchange_code"].ToString()))
                {
                    l_shown.ImportRow(l_row);
                }
            }
            m_grid.DataSource = l_shown;

            if (ShowDialog(a_owner.FindForm()) != DialogResult.OK || m_grid.CurrentRow == null)
            {
                return null;
            }
            return ((DataRowView)m_grid.CurrentRow.DataBoundItem).Row;
        }
    }
}
