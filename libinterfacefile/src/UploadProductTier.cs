/*
 * Loads index constituent data from an XML file into UPLOAD_PRODUCT_TIER. processHKEXStockMaster
 * deserializes the file into IndexCons and reads the tier and index-type mappings from
 * product_tier_index_mapping in two queries. It adds one row per IndexConsData entry, looking up
 * its tier and index_type with the entry's ProductGroup as the index code. The whole table is bulk
 * copied once at the end. Every row carries upload program PROD101 through the column default, not
 * through any assignment.
 */
using System.Data;
using System.Collections.Generic;
using lib.data;
using lib.util;
using lib.service;
using lib.info;
using lib.bo;
using lib.common;
using System.Xml.Serialization;
using System;
using System.IO;

namespace lib.interfacefile
{
    public class UploadProductTier : InterfaceWorkerBase
    {
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processHKEXStockMaster("PROD101", a_file, a_sysdate, a_importInfo);
        }

        private void processHKEXStockMaster(string a_uploadProgram, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // The whole file is read into memory and given to XmlSerializer. A document that does
            // not match IndexCons throws before any row is built or copied.
            IndexCons l_indexCons = FromXml<IndexCons>(File.ReadAllText(a_file));
            DataTable l_tier = constructUPLOAD_PRODUCT_TIER(a_uploadProgram);
            Dictionary<string, string> l_tierMapping = constructIndexTierMapping();
            Dictionary<string, string> l_typeMapping = constructIndexTypeMapping();
            // The loop expects a List element. Without one, List stays null and the foreach
            // throws.
            foreach (IndexConsIndexConsData l_data in l_indexCons.List)
            {
                DataRow l_row = l_tier.NewRow();
                l_row["product_code"] = l_data.ProductCode;
                l_row["country_code"] = l_data.CountryCode;
                l_row["product_group"] = l_data.ProductGroup;
                // A ProductGroup missing from a mapping leaves that field null, while a null
                // ProductGroup makes TryGetValue throw ArgumentNullException. Both lookups reuse
                // the same out variable, and the tier is stored before it is overwritten.
                l_row["tier"] = l_tierMapping.TryGetValue(l_data.ProductGroup, out string l_value) ? l_value : null;
                l_row["index_type"] = l_typeMapping.TryGetValue(l_data.ProductGroup, out l_value) ? l_value : null;
                l_tier.Rows.Add(l_row);
            }
            // One bulk copy covers the whole file, so an exception in the loop stores nothing.
            dbEngine.bulkCopyData(l_tier, l_tier.TableName);
        }

        /// <summary>
        /// An empty UPLOAD_PRODUCT_TIER table; each row added is recorded under uploadProgram.
        /// </summary>
        public DataTable constructUPLOAD_PRODUCT_TIER(string uploadProgram)
        {
            DataTable l_table = new DataTable("UPLOAD_PRODUCT_TIER");
            // DefaultValue makes NewRow fill upload_program, so the loop never sets it. All
            // columns are untyped and so hold strings.
            l_table.Columns.Add("upload_program").DefaultValue = uploadProgram;
            l_table.Columns.Add("product_code");
            l_table.Columns.Add("country_code");
            l_table.Columns.Add("product_group");
            l_table.Columns.Add("tier");
            l_table.Columns.Add("index_type");
            return l_table;
        }

        /// <summary>The tier of each index (the ProductGroup of a constituent), from product_tier_index_mapping.</summary>
        public Dictionary<string, string> constructIndexTierMapping()
        {
            Dictionary<string, string> l_mapping = new Dictionary<string, string>();
            foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT index_code, tier FROM product_tier_index_mapping").Rows)
            {
                // The indexer overwrites, so a repeated index_code keeps its last row. A null tier
                // is stored as an empty string, because DBNull.ToString returns one.
                l_mapping[l_row["index_code"].ToString()] = l_row["tier"].ToString();
            }
            return l_mapping;
        }

        /// <summary>The type of each index, from product_tier_index_mapping.</summary>
        public Dictionary<string, string> constructIndexTypeMapping()
        {
            Dictionary<string, string> l_mapping = new Dictionary<string, string>();
            // This reads the same table again in a separate query. Repeated codes and nulls behave
            // as in the tier mapping.
            foreach (DataRow l_row in dbEngine.qeryDataTable("SELECT index_code, index_type FROM product_tier_index_mapping").Rows)
            {
                l_mapping[l_row["index_code"].ToString()] = l_row["index_type"].ToString();
            }
            return l_mapping;
        }

        protected T FromXml<T>(String xml) 
        {
            // A new XmlSerializer for T is built on each call, and the reader is disposed once
            // Deserialize returns.
            using (StringReader l_reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(l_reader);
            }
        }

        /// <summary>
        /// HKEX stock list master web server response XML schema.
        /// </summary>
        [XmlRootAttribute(Namespace = "", IsNullable = false)]
        [XmlTypeAttribute(AnonymousType = true)]
        public class IndexCons
        {
            private string versionField;

            /// <summary>
            /// Total is the count the XML reports. Rows are built from the List entries, not from
            /// this number.
            /// </summary>
            private int totalField;

            private IndexConsIndexConsData[] listField;

            public string Version
            {
                get
                {
                    return this.versionField;
                }
                set
                {
                    this.versionField = value;
                }
            }

            public int Total
            {
                get
                {
                    return this.totalField;
                }
                set
                {
                    this.totalField = value;
                }
            }

            /// <summary>
            /// Each IndexConsData element inside List becomes one array item. Its ProductCode,
            /// CountryCode and ProductGroup go to the row's product_code, country_code and
            /// product_group.
            /// </summary>
            [XmlArrayItemAttribute("IndexConsData", IsNullable = false)]
            public IndexConsIndexConsData[] List
            {
                get
                {
                    return this.listField;
                }
                set
                {
                    this.listField = value;
                }
            }
        }

        /// <summary>
        /// HKEX stock list master web server response XML schema.
        /// </summary>
        [XmlTypeAttribute(AnonymousType = true)]
        public class IndexConsIndexConsData
        {

            private string productCodeField;

            private string countryCodeField;

            private string productGroupField;

            public string ProductCode
            {
                get
                {
                    return this.productCodeField;
                }
                set
                {
                    this.productCodeField = value;
                }
            }

            public string CountryCode
            {
                get
                {
                    return this.countryCodeField;
                }
                set
                {
                    this.countryCodeField = value;
                }
            }

            public string ProductGroup
            {
                get
                {
                    return this.productGroupField;
                }
                set
                {
                    this.productGroupField = value;
                }
            }
        }
    }
}
