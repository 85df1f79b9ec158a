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
