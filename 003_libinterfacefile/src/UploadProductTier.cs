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

namespace lib.interfacefile
{
    /// <summary>
    /// Import worker for product tiers, built from the HKEX stock list master response.
    /// </summary>
    public class UploadProductTier : InterfaceWorkerBase
    {
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // The upload program code PROD101 is fixed here, so every file this worker handles is
            // recorded under that program.
            processHKEXStockMaster("PROD101", a_file, a_sysdate, a_importInfo);
        }

        private void processHKEXStockMaster(string a_uploadProgram, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {

        }

        public DataTable constructUPLOAD_PRODUCT_TIER(string uploadProgram)
        {
            return null;
        }

        public Dictionary<string, string> constructIndexTierMapping()
        {
            return null;
        }

        public Dictionary<string, string> constructIndexTypeMapping()
        {
            return null;
        }

        /// <summary>
        /// Turns an XML string into an instance of T, such as IndexCons for the stock list
        /// response.
        /// </summary>
        protected T FromXml<T>(String xml) 
        {
            return default(T);
        }

        /// <summary>
        /// HKEX stock list master web server response XML schema.
        /// </summary>
        [XmlRootAttribute(Namespace = "", IsNullable = false)]
        [XmlTypeAttribute(AnonymousType = true)]
        public class IndexCons
        {
            /// <summary>
            /// Backing field for Version.
            /// </summary>
            private string versionField;

            private int totalField;

            /// <summary>
            /// Backing field for List.
            /// </summary>
            private IndexConsIndexConsData[] listField;

            public string Version
            {
                get
                {
                    return null;
                }
                set
                {
                }
            }

            public int Total
            {
                get
                {
                    return 0;
                }
                set
                {
                }
            }

            /// <summary>
            /// Each array element is read and written under the element name IndexConsData, so
            /// renaming this attribute changes which XML elements are matched.
            /// </summary>
            [XmlArrayItemAttribute("IndexConsData", IsNullable = false)]
            public IndexConsIndexConsData[] List
            {
                get
                {
                    return null;
                }
                set
                {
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

            /// <summary>
            /// Product code of one entry in the index constituent list.
            /// </summary>
            public string ProductCode
            {
                get
                {
                    return null;
                }
                set
                {
                }
            }

            public string CountryCode
            {
                get
                {
                    return null;
                }
                set
                {
                }
            }

            public string ProductGroup
            {
                get
                {
                    return null;
                }
                set
                {
                }
            }
        }
    }
}
