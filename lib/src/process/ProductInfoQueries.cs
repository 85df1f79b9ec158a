/*
 * Reads product rows from the ProductInfoRow table by exact code, by code with bank reference and
 * location, or by any mix of id, code and ISIN. Every method appends its own WHERE clause to the
 * one shared column list and binds its values as engine parameters rather than splicing them into
 * the text.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using lib.data;
using lib.service;

namespace lib.process
{
    /// <summary>Product look-ups on the product table.</summary>
    public class ProductInfoQueries
    {
        /// <summary>
        /// Each method appends its own WHERE clause to this column list, and getProductFromView
        /// also adds an ORDER BY.
        /// </summary>
        private const string SELECT_PRODUCT = "SELECT product_id, product_code, product_name, isin_code, bank_ref, location_code, "
            + "product_group, product_sub_type_code, region_id, ccy, iu FROM " + ProductInfoRow.TABLE_NAME;

        private readonly IDBEngine m_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;

        /// <summary>The products of the code held at that bank reference and location.</summary>
        public DataTable getUnderlyingBankInfo(string a_productCode, string a_bankRef, string a_locationCode)
        {
            // All three values must match exactly; a null value is bound as DBNull, and an
            // equality test against NULL matches no row, so the result is then empty.
            List<DbParameter> l_params = m_engine.createParameterList();
            l_params.Add(m_engine.createParameter("product_code", a_productCode));
            l_params.Add(m_engine.createParameter("bank_ref", a_bankRef));
            l_params.Add(m_engine.createParameter("location_code", a_locationCode));
            return m_engine.qeryDataTable(SELECT_PRODUCT
                + " WHERE product_code = @product_code AND bank_ref = @bank_ref AND location_code = @location_code", l_params);
        }

        /// <summary>The products of the code.</summary>
        public DataTable getUnderlyingInfo(string a_productCode)
        {
            List<DbParameter> l_params = m_engine.createParameterList();
            l_params.Add(m_engine.createParameter("product_code", a_productCode));
            return m_engine.qeryDataTable(SELECT_PRODUCT + " WHERE product_code = @product_code", l_params);
        }

        /// <summary>The products that match each of id, code and ISIN that is given (not empty).</summary>
        public DataTable getProductFromView(string a_productId, string a_productCode, string a_isinCode)
        {
            List<DbParameter> l_params = m_engine.createParameterList();
            // Null becomes an empty string, which makes that clause's @x = '' test true so the
            // column is not filtered; for example (null, "ABC", "") filters by code alone, and
            // three empty values return every product ordered by id.
            l_params.Add(m_engine.createParameter("product_id", a_productId ?? ""));
            l_params.Add(m_engine.createParameter("product_code", a_productCode ?? ""));
            l_params.Add(m_engine.createParameter("isin_code", a_isinCode ?? ""));
            return m_engine.qeryDataTable(SELECT_PRODUCT + " WHERE (@product_id = '' OR product_id = @product_id)"
                + " AND (@product_code = '' OR product_code = @product_code) AND (@isin_code = '' OR isin_code = @isin_code)"
                + " ORDER BY product_id", l_params);
        }
    }
}
