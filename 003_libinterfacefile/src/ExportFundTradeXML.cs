using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// Export worker that turns fund trade rows into the fund trade XML message.
    /// </summary>
    public class ExportFundTradeXML : InterfaceWorkerBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {

            return default(MemoryStream);
        }

        #region genericfund XML
        /// <summary>
        /// Root object. Each Request comes from one DataTable row and toXML serialises the whole
        /// list.
        /// </summary>
        public class eFundTrade
        {
            /// <summary>
            /// 初始化(從DataTable產生)
            /// </summary>
            /// <param name="a_table"></param>
            /// <param name="a_exportInfo"></param>

            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTrade(DataTable a_table, ParameterRow a_exportInfo)
            {
            }

            /// <summary>
            /// 輸出 XML String
            /// </summary>
            /// <returns>fundtrade XML</returns>

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string toXML()
            {
                return default(string);
            }

            /// <summary>
            /// Created empty, so toXML on an empty table still has a list to write.
            /// </summary>
            public List<Request> requestList = new List<Request>();
        }

        /// <summary>
        /// One trade message. The parameterless constructor exists for XmlSerializer, which needs
        /// it to build the type.
        /// </summary>
        public class Request
        {
            public string MessageId;
            public eFundTradeInsertSet TradeInsertSet;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Request()
            {
            }

            /// <summary>
            /// 初始化单条交易记录(從DataRow產生)
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Request(DataRow a_row, ParameterRow a_exportInfo)
            {
            }
        }

        /// <summary>
        /// Pairs the set-level detail with a single leg detail for one trade.
        /// </summary>
        public class eFundTradeInsertSet
        {
            public eFundTradeSetDetail TradeSetDetail;
            public eFundTradeLegDetail TradeLegDetail;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeInsertSet()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeInsertSet(DataRow a_row, ParameterRow a_exportInfo)
            {
            }
        }

        /// <summary>
        /// Set-level fields are strings, so dates and codes appear in the XML exactly as formatted
        /// here.
        /// </summary>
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

            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeSetDetail()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeSetDetail(DataRow a_row, ParameterRow a_exportInfo)
            {
            }
        }

        public class eFundTradeSetType
        {
            public string TradeSetTypeCode;
            public string TradeSetSubType;
            public string TradeSetSubType2;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeSetType()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeSetType(DataRow a_row, ParameterRow a_exportInfo)
            {
            }
        }

        /// <summary>
        /// Leg-level fields. Each charge kind has its own field, so each can be left out on its
        /// own.
        /// </summary>
        public class eFundTradeLegDetail
        {
            public string TradeLegReference;
            public string TradeLegExternalReference;
            public string AutomatedExecutionSystemRef;
            public string SupervisorRelease;
            public string TradeLegType;
            public string BuySellIndicator;
            public string PartyReference;
            /// <summary>
            /// Quantity and consideration are double, so they serialise in invariant culture form
            /// without thousands separators.
            /// </summary>
            public double TradeQuantity;
            public string TradeSourceCode;
            public double TradeConsideration;
            public string SettlementDate;
            public eFundTradeLegAllocation TradeLegAllocation;
            public eFundTradeLegCharge TradeLegCharge;
            /// <summary>
            /// Separate charge fields let zero charges be left out one at a time instead of
            /// emitting empty charge elements.
            /// </summary>
            public eFundTradeLegCharge TradeLegChargeSUFEE;
            public eFundTradeLegCharge TradeLegChargeADCOM;
            public eFundTradeLegCharge TradeLegChargeROUND;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeLegDetail()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeLegDetail(DataRow a_row, ParameterRow a_exportInfo)
            {
            }
        }

        /// <summary>
        /// Price and quantity for the leg allocation, plus the type and the party it is allocated
        /// to.
        /// </summary>
        public class eFundTradeLegAllocation
        {
            public double AllocationPrice;
            public double AllocationQuantity;
            public string AllocationType;
            public string AllocationPartyReference;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeLegAllocation()
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeLegAllocation(DataRow a_row, ParameterRow a_exportInfo)
            {
            }
        }

        /// <summary>
        /// A single charge line: code, currency and amount.
        /// </summary>
        public class eFundTradeLegCharge
        {
            public string ChargeCode;
            public string ChargeCurrency;
            public double ChargeAmount;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeLegCharge()
            {
            }

            /// <summary>
            /// 初始化(從資料產生)
            /// 
            /// 若 a_amount = 0, 不產生 Charge XML (會令返回既 eq_data = null)
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeLegCharge(string a_code, string a_ccy, double a_amount)
            {
            }

            /// <summary>
            /// 初始化(從DataRow產生)
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundTradeLegCharge(DataRow a_row, ParameterRow a_exportInfo)
            {
            }
        }

        public class eFundSecurityReference
        {
            /// <summary>
            /// XmlText makes the reference the element's text content instead of a child element.
            /// </summary>
            [XmlText]
            public string SecurityReference;
            private string externalReferenceTypeValue;

            /// <summary>
            /// XmlAttribute writes the type as an attribute on the same element as the reference
            /// text.
            /// </summary>
            [XmlAttribute]
            public string ExternalReferenceType
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return default(string);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundSecurityReference()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public eFundSecurityReference(DataRow a_row, ParameterRow a_exportInfo)
            {
            }
        }
        #endregion
    }
}
