/*
 * Turns the day's fund trades into one XML document. getStream queries fund_trade for the system
 * date, and eFundTrade wraps each row in a Request. Each Request builds its nested set, leg,
 * allocation and charge objects straight from the same row, so every column name read in those
 * constructors must exist in the query result. toXML serializes the list with XmlSerializer, and
 * the public field and class names become the element names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class ExportFundTradeXML : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("TradeDate", a_sysdate.Date));
            // SELECT * brings every column that the nested constructors read by name; a missing
            // column such as SUFEE makes the row lookup throw. Requests come out in
            // TradeSetReference order.
            DataTable l_table = dbEngine.qeryDataTable("SELECT * FROM fund_trade WHERE TradeDate = @TradeDate ORDER BY TradeSetReference", l_params);
            // The XML text is built fully in memory, then encoded as UTF-8 bytes for the stream.
            return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(new eFundTrade(l_table, a_exportInfo).toXML()));
        }

        #region genericfund XML
        /// <summary>
        /// Holds the request list; its constructor adds one Request per row, in the query's order.
        /// </summary>
        public class eFundTrade
        {
            /// <summary>
            /// 初始化(從DataTable產生)
            /// </summary>
            /// <param name="a_table"></param>
            /// <param name="a_exportInfo"></param>

            public eFundTrade(DataTable a_table, ParameterRow a_exportInfo)
            {
                foreach (DataRow l_row in a_table.Rows)
                    requestList.Add(new Request(l_row, a_exportInfo));
            }

            /// <summary>
            /// 輸出 XML String
            /// </summary>
            /// <returns>fundtrade XML</returns>

            public string toXML()
            {
                using (MemoryStream l_stream = new MemoryStream())
                {
                    // Serializing the List<Request> under an XmlRootAttribute names the root
                    // element eFundTrade, and each item is written as a Request element.
                    new XmlSerializer(requestList.GetType(), new XmlRootAttribute("eFundTrade")).Serialize(l_stream, requestList);
                    return System.Text.Encoding.UTF8.GetString(l_stream.ToArray());
                }
            }

            public List<Request> requestList = new List<Request>();
        }

        public class Request
        {
            public string MessageId;
            public eFundTradeInsertSet TradeInsertSet;

            /// <summary>
            /// XmlSerializer needs a public parameterless constructor on each of these types to
            /// build a serializer for them.
            /// </summary>
            public Request()
            {
            }

            /// <summary>
            /// 初始化单条交易记录(從DataRow產生)
            /// </summary>
            public Request(DataRow a_row, ParameterRow a_exportInfo)
            {
                // Convert.ToString turns a DBNull column into an empty string, so a null value
                // gives an empty element, not a missing one.
                MessageId = Convert.ToString(a_row["MessageId"]);
                TradeInsertSet = new eFundTradeInsertSet(a_row, a_exportInfo);
            }
        }

        /// <summary>
        /// Pairs the set-level and leg-level details, both read from the same row.
        /// </summary>
        public class eFundTradeInsertSet
        {
            public eFundTradeSetDetail TradeSetDetail;
            public eFundTradeLegDetail TradeLegDetail;

            public eFundTradeInsertSet()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            public eFundTradeInsertSet(DataRow a_row, ParameterRow a_exportInfo)
            {
                TradeSetDetail = new eFundTradeSetDetail(a_row, a_exportInfo);
                TradeLegDetail = new eFundTradeLegDetail(a_row, a_exportInfo);
            }
        }

        public class eFundTradeSetDetail
        {
            public string Company;
            public string Market;
            public eFundSecurityReference SecurityReference;
            public string BuySellIndicator;
            public string TradeSetReference;
            public string TradeDate;
            public string TradeCurrency;
            public string DuplicateChecking;
            public eFundTradeSetType TradeSetType;

            public eFundTradeSetDetail()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            public eFundTradeSetDetail(DataRow a_row, ParameterRow a_exportInfo)
            {
                Company = Convert.ToString(a_row["Company"]);
                Market = Convert.ToString(a_row["Market"]);
                // Serialized as a SecurityReference element whose text is the reference, with
                // ExternalReferenceType as an attribute.
                SecurityReference = new eFundSecurityReference(a_row, a_exportInfo);
                // Reads the same column as the leg's BuySellIndicator, so both elements carry the
                // same value.
                BuySellIndicator = Convert.ToString(a_row["BuySellIndicator"]);
                TradeSetReference = Convert.ToString(a_row["TradeSetReference"]);
                // Dates are kept as yyyy-MM-dd strings so the XML carries no time part; a DBNull
                // here throws instead of giving an empty value.
                TradeDate = Convert.ToDateTime(a_row["TradeDate"]).ToString("yyyy-MM-dd");
                TradeCurrency = Convert.ToString(a_row["TradeCurrency"]);
                DuplicateChecking = Convert.ToString(a_row["DuplicateChecking"]);
                TradeSetType = new eFundTradeSetType(a_row, a_exportInfo);
            }
        }

        public class eFundTradeSetType
        {
            public string TradeSetTypeCode;
            public string TradeSetSubType;
            public string TradeSetSubType2;

            public eFundTradeSetType()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            public eFundTradeSetType(DataRow a_row, ParameterRow a_exportInfo)
            {
                TradeSetTypeCode = Convert.ToString(a_row["TradeSetTypeCode"]);
                TradeSetSubType = Convert.ToString(a_row["TradeSetSubType"]);
                TradeSetSubType2 = Convert.ToString(a_row["TradeSetSubType2"]);
            }
        }

        public class eFundTradeLegDetail
        {
            public string TradeLegReference;
            public string TradeLegExternalReference;
            public string AutomatedExecutionSystemRef;
            public string SupervisorRelease;
            public string TradeLegType;
            public string BuySellIndicator;
            public string PartyReference;
            public double TradeQuantity;
            public string TradeSourceCode;
            public double TradeConsideration;
            public string SettlementDate;
            public eFundTradeLegAllocation TradeLegAllocation;
            public eFundTradeLegCharge TradeLegCharge;
            public eFundTradeLegCharge TradeLegChargeSUFEE;
            public eFundTradeLegCharge TradeLegChargeADCOM;
            public eFundTradeLegCharge TradeLegChargeROUND;

            public eFundTradeLegDetail()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            public eFundTradeLegDetail(DataRow a_row, ParameterRow a_exportInfo)
            {
                TradeLegReference = Convert.ToString(a_row["TradeLegReference"]);
                TradeLegExternalReference = Convert.ToString(a_row["TradeLegExternalReference"]);
                AutomatedExecutionSystemRef = Convert.ToString(a_row["AutomatedExecutionSystemRef"]);
                SupervisorRelease = Convert.ToString(a_row["SupervisorRelease"]);
                TradeLegType = Convert.ToString(a_row["TradeLegType"]);
                BuySellIndicator = Convert.ToString(a_row["BuySellIndicator"]);
                PartyReference = Convert.ToString(a_row["PartyReference"]);
                TradeQuantity = Convert.ToDouble(a_row["TradeQuantity"]);
                TradeSourceCode = Convert.ToString(a_row["TradeSourceCode"]);
                TradeConsideration = Convert.ToDouble(a_row["TradeConsideration"]);
                SettlementDate = Convert.ToDateTime(a_row["SettlementDate"]).ToString("yyyy-MM-dd");
                TradeLegAllocation = new eFundTradeLegAllocation(a_row, a_exportInfo);
                // The generic charge comes from the ChargeCode, ChargeCurrency and ChargeAmount
                // columns and is always emitted, even when its amount is zero.
                TradeLegCharge = new eFundTradeLegCharge(a_row, a_exportInfo);
                // The three fixed charges below use the trade currency, not ChargeCurrency.
                string l_ccy = Convert.ToString(a_row["TradeCurrency"]);
                // XmlSerializer writes no element for a null field, which is how a zero charge
                // drops out of the output. Example: SUFEE 12.5 gives a TradeLegChargeSUFEE element
                // with code SUFEE, the trade currency and amount 12.5; SUFEE 0 gives none.
                TradeLegChargeSUFEE = Convert.ToDouble(a_row["SUFEE"]) == 0 ? null : new eFundTradeLegCharge("SUFEE", l_ccy, Convert.ToDouble(a_row["SUFEE"]));
                TradeLegChargeADCOM = Convert.ToDouble(a_row["ADCOM"]) == 0 ? null : new eFundTradeLegCharge("ADCOM", l_ccy, Convert.ToDouble(a_row["ADCOM"]));
                TradeLegChargeROUND = Convert.ToDouble(a_row["ROUND"]) == 0 ? null : new eFundTradeLegCharge("ROUND", l_ccy, Convert.ToDouble(a_row["ROUND"]));
            }
        }

        /// <summary>
        /// The leg's allocation, read from the row's Allocation columns.
        /// </summary>
        public class eFundTradeLegAllocation
        {
            public double AllocationPrice;
            public double AllocationQuantity;
            public string AllocationType;
            public string AllocationPartyReference;

            public eFundTradeLegAllocation()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            public eFundTradeLegAllocation(DataRow a_row, ParameterRow a_exportInfo)
            {
                // Like the other numeric fields, these throw on a DBNull column.
                AllocationPrice = Convert.ToDouble(a_row["AllocationPrice"]);
                AllocationQuantity = Convert.ToDouble(a_row["AllocationQuantity"]);
                AllocationType = Convert.ToString(a_row["AllocationType"]);
                AllocationPartyReference = Convert.ToString(a_row["AllocationPartyReference"]);
            }
        }

        /// <summary>
        /// One charge line of code, currency and amount, built either from the row's generic charge
        /// columns or from a fixed code with its own amount.
        /// </summary>
        public class eFundTradeLegCharge
        {
            public string ChargeCode;
            public string ChargeCurrency;
            public double ChargeAmount;

            public eFundTradeLegCharge()
            {
            }

            /// <summary>
            /// 初始化(從資料產生)
            /// 
            /// 若 a_amount = 0, 不產生 Charge XML (呼叫者將該 Charge 欄位留為 null)
            /// </summary>
            public eFundTradeLegCharge(string a_code, string a_ccy, double a_amount)
            {
                ChargeCode = a_code;
                ChargeCurrency = a_ccy;
                ChargeAmount = a_amount;
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            public eFundTradeLegCharge(DataRow a_row, ParameterRow a_exportInfo)
            {
                ChargeCode = Convert.ToString(a_row["ChargeCode"]);
                ChargeCurrency = Convert.ToString(a_row["ChargeCurrency"]);
                ChargeAmount = Convert.ToDouble(a_row["ChargeAmount"]);
            }
        }

        public class eFundSecurityReference
        {
            /// <summary>
            /// [XmlText] writes this field as the element's text content instead of as a child
            /// element.
            /// </summary>
            [XmlText]
            public string SecurityReference;
            /// <summary>
            /// Private, so the serializer skips it and writes the public property instead.
            /// </summary>
            private string externalReferenceTypeValue;

            /// <summary>
            /// [XmlAttribute] writes the property as an attribute of the SecurityReference element,
            /// beside the text set above.
            /// </summary>
            [XmlAttribute]
            public string ExternalReferenceType
            {
                get
                {
                    return externalReferenceTypeValue;
                }

                set
                {
                    externalReferenceTypeValue = value;
                }
            }

            public eFundSecurityReference()
            {
            }

            public eFundSecurityReference(DataRow a_row, ParameterRow a_exportInfo)
            {
                SecurityReference = Convert.ToString(a_row["SecurityReference"]);
                // A DBNull column gives an empty string, which is still written as an attribute
                // with an empty value.
                ExternalReferenceType = Convert.ToString(a_row["ExternalReferenceType"]);
            }
        }
        #endregion
    }
}
