-- Settings rows. Loaded by scripts/db-start after db/schema.sql. Later work appends.

INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, file_name, column_seperator, header_line)
VALUES ('ExportReleaseHoldFund', 'DOWNLOAD', 'Export Release Hold Fund', 'ExportReleaseHoldFund', 'ReleaseHoldFund.csv', ',', 'Y');

INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name) VALUES
    ('ExportProductMatchingDetail', 'DOWNLOAD', 'Export Product Matching Detail', 'ExportProductMatchingDetail'),
    ('ExportBankSecuritiesFundAction', 'DOWNLOAD', 'Export Bank Securities Fund Action', 'ExportBankSecuritiesFundAction'),
    ('ExportClientDetail', 'DOWNLOAD', 'Export Client Detail', 'ExportClientDetail'),
    ('ExcelExportAutoMatchedTrades', 'DOWNLOAD', 'Export Auto Matched Trades', 'ExcelExportAutoMatchedTrades'),
    ('UploadBondProduct', 'UPLOAD', 'UPLOAD GTS EXCEL RUN', 'UploadBondProduct');

-- ============================================================================ client
-- The OBMENO lite client: the user it takes as logged on, its functions and settings (every
-- address points at the web stand-in on 127.0.0.1:18080), and a few markets and products.

INSERT INTO sys_user (user_code, user_name, site_id, language, default_exchange_code) VALUES
    ('demo', 'Demo User', 'DEMO', 'eng', 'HKEX');

INSERT INTO sys_user_remark (user_code, remark_key, remark_value) VALUES
    ('demo', 'AASTOCK_RTQUOTE_USER', 'demo_aastock'),   ('demo', 'AASTOCK_RTQUOTE_PWD', 'demo-pw-1'),
    ('demo', 'BRADAVIA_RTQUOTE_USER', 'demo_bradavia'), ('demo', 'BRADAVIA_RTQUOTE_PWD', 'demo-pw-2'),
    ('demo', 'PTICKER_RTQUOTE_USER', 'demo_pticker'),   ('demo', 'PTICKER_RTQUOTE_PWD', 'demo-pw-3'),
    ('demo', 'QPOWER_RTQUOTE_USER', 'demo_qpower'),     ('demo', 'QPOWER_RTQUOTE_PWD', 'demo-pw-4'),
    ('demo', 'TSCI_USER', 'demo_tsci'),                 ('demo', 'TSCI_PWD', 'demo-pw-5');

INSERT INTO sys_message (msg_key, language, msg_text) VALUES
    ('Error.NotFound', 'eng', '{0} not found.'),
    ('Error.NotActiveProduct', 'eng', 'The product is not active: {0}.'),
    ('Lookup.PRO_STATUS.S', 'eng', 'suspended');

INSERT INTO sys_function (function_code, function_name, class_name, seq) VALUES
    ('OBMENO.PriceFeedAAStock', 'Price feed: AASTOCKS', 'obmeno.ui.ViewPriceFeedAAStockHTML5, obmeno', 10),
    ('OBMENO.PriceFeedBradaVia', 'Price feed: BradaVia', 'obmeno.ui.ViewPriceFeedBradaViaHTML5, obmeno', 20),
    ('OBMENO.PriceFeedBradaVia_SS', 'Price feed: BradaVia SS', 'obmeno.ui.ViewPriceFeedBradaVia_SS_HTML5, obmeno', 30),
    ('OBMENO.PriceFeedDZHI', 'Price feed: DZHI', 'obmeno.ui.ViewPriceFeedDZHIHTML5, obmeno', 40),
    ('OBMENO.PriceFeedDelayed', 'Price feed: delayed quotes', 'obmeno.ui.ViewPriceFeedDelayedHTML5, obmeno', 50),
    ('OBMENO.PriceFeedOther', 'Price feed: other', 'obmeno.ui.ViewPriceFeedOtherHTML5, obmeno', 60),
    ('OBMENO.PriceFeedPelvodex', 'Price feed: Pelvodex', 'obmeno.ui.ViewPriceFeedPelvodexHTML5, obmeno', 70),
    ('OBMENO.PriceFeedPowerTicker', 'Price feed: PowerTicker', 'obmeno.ui.ViewPriceFeedPowerTickerHTML5, obmeno', 80),
    ('OBMENO.PriceFeedQuotePower', 'Price feed: QuotePower', 'obmeno.ui.ViewPriceFeedQuotePowerHTML5, obmeno', 90),
    ('OBMENO.PriceFeedTSCI', 'Price feed: TSCI', 'obmeno.ui.ViewPriceFeedTSCIHTML5, obmeno', 100),
    ('OBMENO.PriceFeedDZHIChart', 'DZHI chart', 'obmeno.ui.sp.ViewDZHIChart2, obmeno', 110);

INSERT INTO client_setting (setting_group, setting_name, setting_value) VALUES
    ('ServerSetting', 'UrlBaseWeb', 'http://127.0.0.1:18080'),
    ('ServerSetting', 'UrlRTQuotes', '/obmeno.web/RTQuotes.aspx'),
    ('ServerSetting', 'UrlRTQuotesAAStock', '/obmeno.web/RTQuotes_AAStocks_HKFrame.aspx'),
    ('ServerSetting', 'UrlDZHIChartSession', 'http://127.0.0.1:18080/dzhi/ChartSession.aspx'),
    ('ServerSetting', 'UrlDZHIChart', 'http://127.0.0.1:18080/dzhi/Chart.aspx'),
    ('OBMENOSystemFeature', 'UrlPowerTickerRTQuote', 'http://127.0.0.1:18080/powerticker/RTQuote.aspx?username=${username}&password=${password}&lang=${lang}'),
    ('OBMENOSystemFeature', 'UrlPowerTickerRTQuoteBroker', 'http://127.0.0.1:18080/powerticker/RTQuoteBroker.aspx'),
    ('OBMENOSystemFeature', 'UrlDelayQuote_eng', 'http://127.0.0.1:18080/delayquote/eng/Quote.aspx'),
    ('OBMENOSystemFeature', 'UrlDelayQuote_big5', 'http://127.0.0.1:18080/delayquote/big5/Quote.aspx'),
    ('OBMENOSystemFeature', 'UrlDelayQuote_gb', 'http://127.0.0.1:18080/delayquote/gb/Quote.aspx'),
    ('OBMENOSystemFeature', 'UrlOtherRTQuote', 'http://127.0.0.1:18080/otherquote/RTQuote.aspx'),
    ('OBMENOSystemFeature', 'EnableDzhiMarketData', 'N'),
    ('OBMENOSystemFeature', 'EnableNewDzhiChartParam', 'N');

INSERT INTO client_exchange (exchange_code, name, dzhi_flag) VALUES
    ('HKEX', 'Hong Kong stocks', 'Y'),
    ('HKF', 'Hong Kong futures', 'Y'),
    ('SGX', 'Singapore Exchange', 'N');

INSERT INTO client_product (product_id, exchange_code, product_code, name, status, product_group) VALUES
    ('HKEX:00005', 'HKEX', '00005', 'HSBC HOLDINGS', 'A', NULL),
    ('HKEX:00700', 'HKEX', '00700', 'TENCENT', 'A', NULL),
    ('HKEX:08001', 'HKEX', '08001', 'SUSPENDED EXAMPLE', 'S', NULL),
    ('HKF:HSIZ5', 'HKF', 'HSIZ5', 'HANG SENG INDEX DEC25', 'A', 'HSI'),
    ('HKF:MHIZ5', 'HKF', 'MHIZ5', 'MINI HANG SENG INDEX DEC25', 'A', 'MHI'),
    ('SGX:D05', 'SGX', 'D05', 'DBS GROUP', 'A', NULL);

INSERT INTO client_product_group (exchange_code, product_group, name) VALUES
    ('HKF', 'HSI', 'Hang Seng Index Futures'),
    ('HKF', 'MHI', 'Mini Hang Seng Index Futures');

INSERT INTO client_product_shortcut (exchange_code, shortcut, product_code) VALUES
    ('HKF', 'HSI#1', 'HSIZ5'),
    ('HKF', 'MHI#1', 'MHIZ5');

INSERT INTO product_group_mapping (mapping_code, exchange_code, product_group, mapping_exchange, mapping_product_group) VALUES
    ('DZHI', 'HKF', 'HSI', 'HKFE', 'HSI'),
    ('DZHI', 'HKF', 'MHI', 'HKFE', 'MHI');

INSERT INTO price_quote_access (user_code, iv_code, login_id, password, iv_broker_code, iv_param, rt_quote_page_url) VALUES
    ('demo', 'DZHI', 'demo_dzhi', 'demo-pw-6', 'DEMOBRK', 'HK', 'http://127.0.0.1:18080/dzhi/RTQuote.aspx'),
    ('demo', 'AYERSQUOTES', 'demo_ayers', 'demo-pw-7', 'DEMOBRK', 'HK', 'http://127.0.0.1:18080/ayers/RTQuote.aspx');

INSERT INTO rt_quote_url (iv_code, exchange_code, url_rank, iv_broker_code, iv_param, rt_quote_page_url) VALUES
    ('DZHI', 'HKEX', 1, 'DEMOBRK', 'HK', 'http://127.0.0.1:18080/dzhi/RTQuoteDelay.aspx');

-- ============================================================================ Excel uploads
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name) VALUES
    ('ExcelUploadCACCChannelInfo', 'UPLOAD', 'Excel Upload CACC Channel Info', 'ExcelUploadCACCChannelInfo', 'cacc_channel_info'),
    ('RALNENIXExcelUploadCACCChannelInfo', 'UPLOAD', 'RALNENIX Excel Upload CACC Channel Info', 'RALNENIXExcelUploadCACCChannelInfo', 'cacc_channel_info'),
    ('ExcelUploadCCY', 'UPLOAD', 'Excel Upload CCY', 'ExcelUploadCCY', 'excel_upload_ccy'),
    ('ExcelUploadCCYPOSANG', 'UPLOAD', 'Excel Upload CCY POSANG', 'ExcelUploadCCYPOSANG', 'excel_upload_ccy_posang'),
    ('ExcelUploadProductBonds', 'UPLOAD', 'Excel Upload Product Bonds', 'ExcelUploadProductBonds', 'excel_upload_product_bonds'),
    ('ExcelUploadProductDailyStat', 'UPLOAD', 'Excel Upload Product Daily Stat', 'ExcelUploadProductDailyStat', 'excel_upload_product_daily_stat'),
    ('ExcelUploadProductMonthlyStat', 'UPLOAD', 'Excel Upload Product Monthly Stat', 'ExcelUploadProductMonthlyStat', 'excel_upload_product_monthly_stat'),
    ('ExcelUploadProductEligible', 'UPLOAD', 'Excel Upload Product Eligible', 'ExcelUploadProductEligible', 'excel_upload_product_eligible'),
    ('ExcelUploadTradingGroup', 'UPLOAD', 'Excel Upload Trading Group', 'ExcelUploadTradingGroup', 'trading_group');

-- process() picks its handler by Name.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name) VALUES
    ('ExcelUploadClientAcc', 'UPLOAD', 'Excel Upload Client Account', 'MELBETRA BOS', 'excel_upload_clientacc');
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, sheet_name) VALUES
    ('ExcelUploadProductInfo', 'UPLOAD', 'Excel Upload Product Info', 'ExcelUploadProductInfo', 'excel_upload_product_info', 'Distribution');

INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, custodian_code) VALUES
    ('ExcelUploadCashPosition', 'UPLOAD', 'Excel Upload Cash Position', 'ExcelUploadCashPosition', 'excel_upload_cash_position', 'BOS');
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, a_channel_type) VALUES
    ('ExcelUploadProductStock', 'UPLOAD', 'Excel Upload Product Stock', 'ExcelUploadProductStock', 'excel_upload_product_stock', NULL);

-- The file is from_path + file_name, <DATE> being the run date (yyyyMMdd); the file argument is not used.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, from_path, file_name) VALUES
    ('ExcelUploadProductTradeTicket', 'UPLOAD', 'Excel Upload Product Trade Ticket', 'ExcelUploadProductTradeTicket', 'csv_upload_product_trade_ticket', '/tmp/', 'ProductTradeTicket_<DATE>.xlsx');

-- The holding records go to process_queue, one per trading group of trading_group_code; the settlement
-- date comes from the uploaded file's name when it contains portfolio_file's prefix (before '_').
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, custodian_code, trading_group_code, portfolio_file) VALUES
    ('ExcelUploadPortfolio', 'UPLOAD', 'Excel Upload Portfolio', 'ExcelUploadPortfolio', 'process_queue', 'BOS', 'TG01', 'Portfolio_yyyyMMdd.xlsx');

-- The back office's own custodian (GeneralMapping.BOS_CODE), looked up by ExcelUploadPortfolio.
INSERT IGNORE INTO custodian_code (custodian_code, bic_code) VALUES ('BOS', 'BOSXHKHH');
-- The trading group that the profile's trading_group_code names, and its account centre.
INSERT INTO trading_group (tg_code, acct_centre_code, acct_centre_desc) VALUES ('TG01', 'AC01', 'Account Centre 01');

-- ============================================================================ GARTEVO and CYVILOR exports
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, column_seperator, header_line, sql_param_value) VALUES
    ('ExportAuditTrailListingGARTEVO', 'DOWNLOAD', 'Export Audit Trail Listing GARTEVO', 'ExportAuditTrailListingGARTEVO', ',', 'Y', '0'),
    ('ExportCashInOutGARTEVO', 'DOWNLOAD', 'Export Cash In Out GARTEVO', 'ExportCashInOutGARTEVO', NULL, NULL, '0'),
    ('ExportClientBackDayTradeGARTEVO', 'DOWNLOAD', 'Export Client Back Day Trade GARTEVO', 'ExportClientBackDayTradeGARTEVO', NULL, NULL, NULL),
    ('ExportClientFundTransactionForGLPostingGARTEVO', 'DOWNLOAD', 'Export Client Fund Transaction For GL Posting GARTEVO', 'ExportClientFundTransactionForGLPostingGARTEVO', NULL, NULL, NULL),
    ('ExportClientInterestStatementGARTEVO', 'DOWNLOAD', 'Export Client Interest Statement GARTEVO', 'ExportClientInterestStatementGARTEVO', NULL, NULL, '0'),
    ('ExportClientReportsGARTEVO', 'DOWNLOAD', 'Export Client Reports GARTEVO', 'ExportClientReportsGARTEVO', NULL, NULL, NULL),
    ('ExportClientTradeHistoryGARTEVO', 'DOWNLOAD', 'Export Client Trade History GARTEVO', 'ExportClientTradeHistoryGARTEVO', NULL, NULL, '-30'),
    ('ExportOrderGARTEVO', 'DOWNLOAD', 'Export Order GARTEVO', 'ExportOrderGARTEVO', ',', 'Y', NULL),
    ('ExportBatchBankToSecCYVILOR', 'DOWNLOAD', 'Export Batch Bank To Sec CYVILOR', 'ExportBatchBankToSecCYVILOR', NULL, NULL, '0'),
    ('ExportBatchSecToBankCYVILOR', 'DOWNLOAD', 'Export Batch Sec To Bank CYVILOR', 'ExportBatchSecToBankCYVILOR', NULL, NULL, '0'),
    ('ExportClientCashPositionCyvilor', 'DOWNLOAD', 'Export Client Cash Position Cyvilor', 'ExportClientCashPositionCyvilor', NULL, NULL, NULL),
    ('ExportClientStatement', 'DOWNLOAD', 'Export Client Statement', 'ExportClientStatement', ',', 'Y', NULL);

-- ExportClientCashPositionCyvilor: the clients' positions summed by currency (buss_date is filled by the job).
INSERT INTO sys_command (command_name, command) VALUES
    ('Client_ProductPosition_by_Currency',
     'SELECT CAST(NULL AS CHAR(8)) AS buss_date, client_code, ccy, SUM(market_value) AS amount FROM client_product_position GROUP BY client_code, ccy ORDER BY client_code, ccy');

-- ============================================================================ CACC credit and cash jobs
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, column_seperator, header_line, column_defination) VALUES
    ('CSVUploadCaccCredit', 'UPLOAD', 'Upload CACC Credit', 'CSVUploadCaccCredit', 'cacc_credit', ',', 'Y', 'acct_no,ccy,credit_limit,expiry_date,remark'),
    ('CSVUploadCaccCreditHistory', 'UPLOAD', 'Upload CACC Credit History', 'CSVUploadCaccCreditHistory', 'cacc_credit_history', ',', 'Y', 'credit_date,acct_no,ccy,credit_limit,remark'),
    ('CSVUploadCaccTranBal', 'UPLOAD', 'Upload CACC Transaction Balance', 'CSVUploadCaccTranBal', 'cacc_tran_bal', ',', 'Y', 'acct_no,ccy,tran_bal'),
    ('CSVExportCaccCredit', 'DOWNLOAD', 'Export CACC Credit', 'CSVExportCaccCredit', NULL, ',', 'Y', NULL),
    ('CSVExportCaccCreditHistory', 'DOWNLOAD', 'Export CACC Credit History', 'CSVExportCaccCreditHistory', NULL, ',', 'Y', NULL),
    ('CSVGTSCaccCashMoveExportGARTEVO', 'DOWNLOAD', 'Export CACC Cash Move GARTEVO', 'CSVGTSCaccCashMoveExportGARTEVO', NULL, ',', 'Y', NULL),
    ('CSVGTSCaccCashMoveExportSELVINIA', 'DOWNLOAD', 'Export CACC Cash Move SELVINIA', 'CSVGTSCaccCashMoveExportSELVINIA', NULL, ',', 'Y', NULL),
    ('CSVCashOutExportQUASATIX', 'DOWNLOAD', 'Export Cash Out QUASATIX', 'CSVCashOutExportQUASATIX', NULL, ',', 'Y', NULL),
    ('CSVUserListExportQuasatix', 'DOWNLOAD', 'Export User List Quasatix', 'CSVUserListExportQuasatix', NULL, ',', 'Y', NULL),
    ('ExportUser', 'DOWNLOAD', 'Export User', 'ExportUser', NULL, ',', 'Y', NULL),
    ('CSVCMEExportAuditTrail', 'DOWNLOAD', 'Export CME Audit Trail', 'CSVCMEExportAuditTrail', NULL, ',', 'Y', NULL);

-- ============================================================================ margin tiers and client accounts
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, column_seperator, header_line) VALUES
    ('CSVUploadMarginTier', 'UPLOAD', 'Upload Margin Tier', 'CSVUploadMarginTier', 'margin_tier', ',', 'Y'),
    ('CSVExportMarginTier', 'DOWNLOAD', 'Export Margin Tier', 'CSVExportMarginTier', NULL, ',', 'Y'),
    ('CSVUploadVisionShortsellTradingGroup', 'UPLOAD', 'Upload Vision Short-sell Trading Group', 'CSVUploadVisionShortsellTradingGroup', 'vision_shortsell_trading_group', ',', 'Y'),
    ('ClientAccountImport', 'UPLOAD', 'Client Account Import', 'ClientAccountImport', 'Client_account', ',', 'Y');

-- process() picks the layout by Name: UploadClientBOS (BOS) or UploadClientSCN (FOS, any case).
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, column_seperator, header_line) VALUES
    ('ClientAccountExport', 'DOWNLOAD', 'Client Account Export', 'UploadClientBOS', ',', 'Y');

-- The file's first line is its FoxPro header (names separated by ';'), so header_line is N; the job
-- stores into csv_upload_clientacc itself and keeps a copy of the file as .xls in backup_path.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, import_table_name, column_seperator, header_line, backup_path) VALUES
    ('CSVUploadClientAccALBEVIO', 'UPLOAD', 'Upload Client Account ALBEVIO', 'CSVUploadClientAccALBEVIO', 'csv_upload_clientacc', 'csv_upload_clientacc', ',', 'N', '/tmp/albevio_backup');

-- ============================================================================ BCAN, HKIDR, B2H and BRADAVIA jobs
-- UploadBCAN, UploadHKIDR, UploadB2HDayBeginFiles, ExportBCAN and ExportB2HDayEndFiles choose their
-- file by Name (UploadBCANResult, UploadBCANFullImage, UploadBCANMappingFromBOS, UploadBCANClientType,
-- UploadBCANAffiliate; UploadHKIDRResult, UploadHKIDRFullImage, UploadHKIDRMappingFromBOS,
-- UploadHKIDRMappingFromeBroker, UploadHKIDRClientType, UploadHKIDRRptResult; UploadB2HPos,
-- UploadB2HProd, UploadB2HSettleTradeMatch; ExportBCANMAPP, ExportBCANMAPPAffiliate,
-- ExportBCANPELVODEX, ExportBCANClientType; ExportB2HCCYRef, ExportB2HTrades, ExportB2HPELVODEX),
-- ExportBRADAVIA by DISPLAY_NAME (BOSTAFF, BOCLTGRP, BORSKLVL, BOLVLDEF, BOSVRCHG, BOGLEXRT).
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, column_seperator, zip_format) VALUES
    ('BCANExportAuthorizedTTEPList', 'DOWNLOAD', 'Export Authorized TTEP List', 'BCANExportAuthorizedTTEPList', NULL, NULL, NULL),
    ('BCANUploadAuthorizedTTEPResponse', 'UPLOAD', 'Upload Authorized TTEP Response', 'BCANUploadAuthorizedTTEPResponse', 'bcan_ttep_response', NULL, NULL),
    ('BCANUploadHKExBCANResponse', 'UPLOAD', 'Upload HKEx BCAN Response', 'BCANUploadHKExBCANResponse', 'bcan_hkex_response', NULL, NULL),
    ('ExportBCAN', 'DOWNLOAD', 'Export BCAN MAPP', 'ExportBCANMAPP', NULL, NULL, NULL),
    ('UploadBCAN', 'UPLOAD', 'Upload BCAN Mapping From BOS', 'UploadBCANMappingFromBOS', 'bcan_mapping', NULL, '.txt'),
    ('UploadHKIDR', 'UPLOAD', 'Upload HKIDR Mapping From BOS', 'UploadHKIDRMappingFromBOS', 'hkidr_mapping', NULL, NULL),
    ('ExportB2HDayEndFiles', 'DOWNLOAD', 'Export B2H Trades', 'ExportB2HTrades', NULL, NULL, NULL),
    ('UploadB2HDayBeginFiles', 'UPLOAD', 'Upload B2H Positions', 'UploadB2HPos', 'b2h_position', '|', NULL),
    ('ExportBRADAVIA', 'DOWNLOAD', 'BOSTAFF', 'ExportBRADAVIA', NULL, NULL, NULL),
    ('UploadAvgCostBRADAVIA', 'UPLOAD', 'Upload Avg Cost BRADAVIA', 'UploadAvgCostBRADAVIA', 'bradavia_avg_cost', NULL, NULL),
    ('UploadCaccBankAccBRADAVIA', 'UPLOAD', 'Upload CACC Bank Acc BRADAVIA', 'UploadCaccBankAccBRADAVIA', 'bradavia_cacc_bank_acc', NULL, NULL);

-- ============================================================================ fund, fee and IPO exports
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, from_path, PARAMETER_CODE2) VALUES
    ('ExportEipoAPP', 'DOWNLOAD', 'Export eIPO APP', 'ExportEipoAPP', NULL, NULL),
    ('ExportExchangeFeeRate', 'DOWNLOAD', 'Export Exchange Fee Rate', 'ExportExchangeFeeRate', '/tmp/', NULL),
    ('ExportGLHTEC', 'DOWNLOAD', 'Export GL HTEC', 'ExportGLHTEC', NULL, NULL),
    ('ExportFundOrder', 'DOWNLOAD', 'Export Fund Order', 'ExportFundOrder', NULL, NULL),
    ('ExportFundTradeXML', 'DOWNLOAD', 'Export Fund Trade XML', 'ExportFundTradeXML', NULL, NULL),
    ('ExportReleaseHoldUnit', 'DOWNLOAD', 'Export Release Hold Unit', 'ExportReleaseHoldUnit', NULL, NULL),
    ('ExcelExportIPOAERebate', 'DOWNLOAD', 'Export IPO AE Rebate', 'ExcelExportIPOAERebate', NULL, NULL),
    ('ExcelStockMasterExportCYRERIO', 'DOWNLOAD', 'Export Stock Master CYRERIO', 'ExcelStockMasterExportCYRERIO', NULL, NULL),
    ('IASIAIPOExport', 'DOWNLOAD', 'IASIA IPO Export', 'IASIAIPOExport', NULL, NULL),
    ('IntraDayTradeExport', 'DOWNLOAD', 'Intraday Trade Export', 'IntraDayTradeExport', NULL, NULL),
    ('MarginRatioExport', 'DOWNLOAD', 'Margin Ratio Export', 'MarginRatioExport', NULL, NULL),
    ('ExportStockTransSummary', 'DOWNLOAD', 'Export Stock Transaction Summary', 'ExportStockTransSummary', NULL, NULL),
    ('ExportStatementNotificationsQUASATIX', 'DOWNLOAD', 'Export Statement Notifications QUASATIX', 'ExportStatementNotificationsQUASATIX', NULL, 'CH'),
    ('SharpPointExportBackToFront', 'DOWNLOAD', 'SharpPoint Export Back To Front', 'SharpPointExportBackToFront', NULL, NULL);

-- ExportGLHTEC: the business days (weekdays) of 2025 to 2034, for the next business day after today.
INSERT IGNORE INTO ref_calendar (date_of_day)
    SELECT DATE '2025-01-01' + INTERVAL seq DAY FROM seq_0_to_3652 WHERE WEEKDAY(DATE '2025-01-01' + INTERVAL seq DAY) < 5;

-- ============================================================================ RALNENIX and SMARTS exports
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, column_seperator, header_line, exclude_markets) VALUES
    ('RALNENIXBloombergExport', 'DOWNLOAD', 'Export RALNENIX Bloomberg', 'RALNENIXBloombergExport', '|', 'Y', NULL),
    ('RALNENIXMarginAcExport', 'DOWNLOAD', 'Export RALNENIX Margin Accounts', 'RALNENIXMarginAcExport', ',', 'Y', NULL),
    ('RALNENIXOrdersExport', 'DOWNLOAD', 'Export RALNENIX Orders', 'RALNENIXOrdersExport', ',', 'Y', NULL),
    ('RALNENIXTradesExport', 'DOWNLOAD', 'Export RALNENIX Trades', 'RALNENIXTradesExport', ',', 'Y', NULL),
    ('RALNENIXTradesExcludeMarketsExport', 'DOWNLOAD', 'Export RALNENIX Trades Exclude Markets', 'RALNENIXTradesExcludeMarketsExport', ',', 'Y', 'US'),
    ('SMARTSTradesExport', 'DOWNLOAD', 'Export SMARTS Trades', 'SMARTSTradesExport', ',', 'Y', NULL);

-- ============================================================================ CaccTradeUpload.cs uploads and exports
-- UploadCaccTrade reads the layout that Name names: OmgeoTradeAlloc, GartevoTrade (the settings below),
-- BloombergTrades, BloombergTradeAlloc, BloombergTradeAllocExcel, IASIA, ABC, DalvibexDailyTranCSV,
-- FounderTrades, FounderTrades2, DranonoMMCsv.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, column_seperator, header_line, column_defination) VALUES
    ('UploadIpoMaster', 'UPLOAD', 'Upload IPO Master', 'UploadIpoMaster', 'ipo_master', ',', 'Y', NULL),
    ('UploadCaccTrade', 'UPLOAD', 'Upload CACC Trade GARTEVO', 'GartevoTrade', 'cacc_trade', ',', 'Y', 'trade_ref,trade_date,settle_date,acct_no,product_code,buy_sell,qty,price,ccy,broker_code'),
    ('ExcelUploadCustodianAccBal', 'UPLOAD', 'Upload Custodian Account Balance', 'ExcelUploadCustodianAccBal', 'custodian_acc_bal', NULL, NULL, NULL),
    ('CSVUploadCACCTrade', 'UPLOAD', 'Upload CACC Trade CSV', 'CSVUploadCACCTrade', 'cacc_trade', ',', 'Y', 'trade_ref,trade_date,settle_date,acct_no,product_code,buy_sell,qty,price,ccy'),
    ('CSVUploadCaccAuth', 'UPLOAD', 'Upload CACC Authorisation', 'CSVUploadCaccAuth', 'cacc_auth', ',', 'Y', NULL);

INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, column_seperator, header_line) VALUES
    ('ExportTransCaccCashCTP', 'DOWNLOAD', 'Export CACC Cash Transaction CTP', 'ExportTransCaccCashCTP', ',', 'Y'),
    ('CSVStockMasterExportSCN', 'DOWNLOAD', 'Export Stock Master SCN', 'CSVStockMasterExportSCN', ',', 'Y'),
    ('CSVTradeExecution8Sec', 'DOWNLOAD', 'Export Trade Execution 8Sec', 'CSVTradeExecution8Sec', ',', 'Y'),
    ('CSVStockBalanceExportIXTENIA', 'DOWNLOAD', 'Export Stock Balance IXTENIA', 'CSVStockBalanceExportIXTENIA', ',', 'Y'),
    ('NewBankSubAccClientExport', 'DOWNLOAD', 'Export New Bank Sub-Account Client', 'NewBankSubAccClientExport', ',', 'Y'),
    ('CSVTradingCalExport8Sec', 'DOWNLOAD', 'Export Trading Calendar 8Sec', 'CSVTradingCalExport8Sec', ',', 'Y'),
    ('CSVCorpActionExport8Sec', 'DOWNLOAD', 'Export Corporate Action 8Sec', 'CSVCorpActionExport8Sec', ',', 'Y'),
    ('CSVFxRateExport8Sec', 'DOWNLOAD', 'Export FX Rate 8Sec', 'CSVFxRateExport8Sec', ',', 'Y'),
    ('CSVStockBalanceExport8Sec', 'DOWNLOAD', 'Export Stock Balance 8Sec', 'CSVStockBalanceExport8Sec', ',', 'Y'),
    ('CSVCashBalanceExport8Sec', 'DOWNLOAD', 'Export Cash Balance 8Sec', 'CSVCashBalanceExport8Sec', ',', 'Y');

-- ============================================================================ option, price, trade and cash uploads
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name) VALUES
    ('AssignmentSummary', 'UPLOAD', 'Assignment Summary', 'AssignmentSummary', 'assignment_summary'),
    ('CapitalAdjustment', 'UPLOAD', 'Capital Adjustment', 'CapitalAdjustment', 'capital_adjustment'),
    ('UploadCCY', 'UPLOAD', 'Upload CCY', 'UploadCCY', 'upload_ccy');

-- AutoExercise stores into the tables its code names (closing_price, exercise_series).
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name) VALUES
    ('AutoExercise', 'UPLOAD', 'Auto Exercise', 'AutoExercise');

-- action_code names the file's layout: ASCLOSPRIC, CTFCLOSPRIC, HARCC, IFAST, SCB, AASTOCK, BRADAVIA,
-- ALL, CCOG, QMIS, OBBERA or WELMELIO.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, action_code) VALUES
    ('ClosingPrice', 'UPLOAD', 'Closing Price', 'ClosingPrice', 'closing_price', 'ASCLOSPRIC');

-- The holdings are queued in process_queue and written to trade_file_path/trade_file.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, trade_file, trade_file_path) VALUES
    ('DcassHoldingReconciliation', 'UPLOAD', 'DCASS Holding Reconciliation', 'DcassHoldingReconciliation', 'DcassHoldingTrade.csv', '/tmp');

-- The mapping's settle date comes from the file's name (yyyyMMdd); interface_name tags its rows.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, interface_name) VALUES
    ('MarketProductMapping', 'UPLOAD', 'Market Product Mapping', 'MarketProductMapping', 'ASSTKMAP');

INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, interface_name) VALUES
    ('TradeExecution', 'UPLOAD', 'Trade Execution', 'TradeExecution', 'trade_execution', 'TRADE_EXECUTION');

-- action_code BOS: a comma-separated cash hold file; RBOS: a '|'-separated release file; both with
-- a header line naming the columns.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, action_code, header_line) VALUES
    ('UploadCashHold', 'UPLOAD', 'Upload Cash Hold', 'UploadCashHold', 'cash_hold_upload', 'BOS', 'Y');

-- action_code MDB_BS, GARTEVO or S2B (any other: a plain fixed-length file); column_defination is the
-- layout: field=part,from,to (positions from 1), the record part last. A line starting with the first
-- part begins a section; a field of an earlier part is taken from that part's line of the section.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, action_code, column_defination) VALUES
    ('UploadCashInOut', 'UPLOAD', 'Upload Cash In Out', 'UploadCashInOut', 'cash_in_out', 'S2B',
     'bank_acct_no=H,2,13;txn_date=H,14,21;ref_no=D,2,11;client_code=D,12,21;in_out=D,22,22;ccy=D,23,25;amount=D,26,37');

-- ============================================================================ settings-driven uploads
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, column_seperator, file_type,
    excel_header_row, remove_row, remove_first_row, parse_csv_instead_of_gembox, self_defined_value) VALUES
    ('UploadInterface', 'UPLOAD', 'Upload Interface', 'UploadInterface', 'upload_interface_cash', '|', 'CSV', 1, 1, 'Y', 'N',
     'upload_user=user,upload_seq=seq,file_name=filename,upload_time=datetime,report_date=A1C1');
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, from_path, action_code, column_seperator) VALUES
    ('UploadInSqlInterface', 'UPLOAD', 'Upload In SQL Interface', 'UploadInSqlInterface', 'upload_insql_is', '/tmp/UploadInSqlInterface.csv', 'Sheet1', ',');
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, decimal_cols) VALUES
    ('UploadDBFInterface', 'UPLOAD', 'Upload DBF Interface', 'UploadDBFInterface', 'upload_dbf', 'AMOUNT');
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name) VALUES
    ('UploadFileLines', 'UPLOAD', 'Upload File Lines', 'UploadFileLines', 'upload_file_lines'),
    ('UploadExchangeFeeRate', 'UPLOAD', 'Upload Exchange Fee Rate', 'UploadExchangeFeeRate', 'exchange_fee_rate');
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, from_path, backup_path, host, username, port, password) VALUES
    ('UploadFileToSFTPYINS', 'UPLOAD', 'Upload File To SFTP YINS', 'UploadFileToSFTPYINS', '/tmp/yins/', '/tmp/yins/backup/', '127.0.0.1', 'yins', 22, '<SFTP_PASSWORD>');

-- ============================================================================ product, client and reference uploads
-- UploadProduct picks its handler by Name (FileSecurityContractInfo, ...MEGA, ...Selbedor, ...GARTEVO, FileHKExSysCode,
-- FileHKExSysCodeGARTEVO, ...US, FileIB_VentureActivity, FileIB_IndexOption, FileIB_IndexOptionHKEX, ...Pelvodex;
-- Interface_Name UploadDORTATORTradeWeb); UploadClient by Name (ImportClientWSBI, ImportCLIDATAWSBI,
-- ImportClientSCN_AutoGenID). UploadReferenceData's quantity and adviser files lie beside its file, named in file_name.
-- UploadHKEXDCTextField's procedure is given from_path + HKEXDCTradeIDListV2.0.csv and stores its trader ids in trader_ref_hkex.
-- UploadBOCEddaMatching: column_defination is the widths of the fixed-width fields.
INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, upload_table_name, from_path, file_name, column_seperator, header_line, column_defination) VALUES
    ('UploadProduct', 'UPLOAD', 'Upload HKEX Stock Master', 'FileHKExSysCode', 'product', NULL, NULL, NULL, NULL, NULL),
    ('UploadProductBankAccep', 'UPLOAD', 'Upload Product Bank Acceptance', 'UploadProductBankAccep', 'product_bank_accep', NULL, NULL, NULL, NULL, NULL),
    ('UploadProductMove', 'UPLOAD', 'Upload Product Move', 'UploadProductMove', 'product_move', NULL, NULL, ',', 'Y', NULL),
    ('UploadProductTier', 'UPLOAD', 'Upload Product Tier', 'UploadProductTier', 'upload_product_tier', NULL, NULL, NULL, NULL, NULL),
    ('UploadReferenceData', 'UPLOAD', 'Upload IPO Reference Data', 'UploadReferenceData', 'product', NULL, 'IPOQty.csv,IPOAdviser.csv', NULL, NULL, NULL),
    ('UploadIPOSubscription', 'UPLOAD', 'Upload IPO Subscription', 'UploadIPOSubscription', 'APP', NULL, NULL, NULL, NULL, NULL),
    ('UploadIPOAllotment', 'UPLOAD', 'Upload IPO Allotment', 'UploadIPOAllotment', 'ipo_allotment', NULL, NULL, ',', 'Y', NULL),
    ('UploadClient', 'UPLOAD', 'Import Client WSBI', 'ImportClientWSBI', 'client', NULL, NULL, NULL, NULL, NULL),
    ('UploadFundOrder', 'UPLOAD', 'Upload Fund Order RUN Result', 'UploadFundOrder', 'fund_order', NULL, NULL, ',', 'N',
     'order_no,order_date,client_code,fund_code,buy_sell,units,amount,status'),
    ('UploadHKEXDCTextField', 'UPLOAD', 'Upload HKEX DC Trader Id', 'UploadHKEXDCTextField', 'trader_ref_hkex', '/tmp/', NULL, NULL, NULL, NULL),
    ('UploadSpMarketTrade', 'UPLOAD', 'Upload SP Market Trade', 'UploadSpMarketTrade', 'SP_MARKET_TRADE', NULL, NULL, NULL, NULL, NULL),
    ('UploadUSCorpAction8SEC', 'UPLOAD', 'Upload US Corporate Action 8SEC', 'UploadUSCorpAction8SEC', 'ref_us_corp_action_labor', NULL, NULL, NULL, NULL, NULL),
    ('UploadBOCEddaMatching', 'UPLOAD', 'Upload BOC eDDA Matching', 'UploadBOCEddaMatching', 'upload_cbbc_result_cb', NULL, NULL, NULL, NULL, '20,10,20,2'),
    ('UploadBrokerTradeALVAVEX', 'UPLOAD', 'Upload Broker Trade ALVAVEX', 'UploadBrokerTradeALVAVEX', 'Broker_Trade_ALVAVEX', NULL, NULL, NULL, NULL, NULL);

-- UploadBrokerTradeALVAVEX: the broker's control account 101000060 and its client (the job's B_client_code),
-- a main account whose class, category and status give account type 17.
INSERT INTO client (client_code, client_name, Main_Acct_Ind, broker_type, account_class, account_cat_code, SPSA_Ind, account_status) VALUES
    ('G01001', 'ALVAVEX broker account', '1', 'B1', '1', '1', 'N', '1');
INSERT INTO Client_account (client_code, control_acct_no) VALUES ('G01001', '101000060');

-- The fields of UploadProduct's file (comma-separated) and of UploadClient's sheet, in order.
INSERT INTO Params_UploadRecordInfo (interface_id, seq, field_name) VALUES
    ('UploadProduct', 1, 'product_id'), ('UploadProduct', 2, 'product_code'), ('UploadProduct', 3, 'product_name'),
    ('UploadProduct', 4, 'isin_code'), ('UploadProduct', 5, 'ccy'), ('UploadProduct', 6, 'product_group'),
    ('UploadClient', 1, 'client_code'), ('UploadClient', 2, 'client_name'), ('UploadClient', 3, 'id_no'), ('UploadClient', 4, 'phone');
