-- The database the code was written for (SQL Server), in MariaDB's plainest form.
-- Loaded by scripts/db-start into the database `program` when it is new. Later work appends.

-- The interface jobs' profiles: one row per job (interface_id = the job's class name).
CREATE TABLE Params_UploadExportFile (
    interface_id      VARCHAR(100) NOT NULL,
    type              VARCHAR(20)  NOT NULL,   -- UPLOAD or DOWNLOAD
    DISPLAY_NAME      VARCHAR(200) NULL,
    Name              VARCHAR(200) NULL,
    from_path         VARCHAR(500) NULL,
    file_name         VARCHAR(200) NULL,
    upload_table_name VARCHAR(100) NULL,
    import_table_name VARCHAR(100) NULL,
    column_seperator  VARCHAR(10)  NULL,
    text_identifier   VARCHAR(10)  NULL,
    header_line       VARCHAR(10)  NULL,
    column_defination VARCHAR(4000) NULL,
    backup_path       VARCHAR(500) NULL,
    action_code       VARCHAR(100) NULL,
    calc_batch        VARCHAR(100) NULL,
    client_code       VARCHAR(50)  NULL,
    PRIMARY KEY (interface_id, type)
);

-- The engine's named commands (retrieveTable, getCommandInformation).
CREATE TABLE sys_command (
    command_name VARCHAR(100) NOT NULL PRIMARY KEY,
    command      TEXT NULL
);

-- T-SQL's GETDATE().
CREATE FUNCTION GETDATE() RETURNS DATETIME NOT DETERMINISTIC RETURN NOW();

-- lib: record definitions of upload profiles (ParameterRow.Profile.RecordInfo)
CREATE TABLE Params_UploadRecordInfo (
    interface_id VARCHAR(100) NOT NULL,
    seq          INT          NOT NULL,
    field_name   VARCHAR(100) NOT NULL,
    PRIMARY KEY (interface_id, seq)
);

-- lib: files already imported (InterfaceWorkerBase._isFileAlreadyImported)
CREATE TABLE sys_file_import (
    file_name   VARCHAR(500) NOT NULL PRIMARY KEY,
    columns     TEXT         NULL,
    job         VARCHAR(100) NULL,
    import_time DATETIME     NULL
);

-- ExportReleaseHoldFund: funds held for clients, released on their release date
CREATE TABLE release_hold_fund (
    client_id    VARCHAR(50)   NOT NULL,
    ccy          VARCHAR(10)   NOT NULL,
    amount       DECIMAL(20,2) NOT NULL,
    release_date DATE          NOT NULL
);
CREATE PROCEDURE proc_export_ReleaseFund()
    SELECT client_id, ccy, amount, release_date FROM release_hold_fund WHERE release_date <= CURDATE() ORDER BY client_id, ccy;

-- ExportProductMatchingDetail: products matched between the back office and the custodian
CREATE TABLE product_matching_detail (
    match_date     DATE         NOT NULL,
    product_code   VARCHAR(50)  NOT NULL,
    custodian_code VARCHAR(50)  NULL,
    match_status   VARCHAR(20)  NULL
);
CREATE PROCEDURE proc_export_produvtMatchingDetails(IN p_date DATE)
    SELECT match_date, product_code, custodian_code, match_status FROM product_matching_detail WHERE match_date = p_date ORDER BY product_code;

-- ExportBankSecuritiesFundAction: the bank's fund actions (BELRAREL reference actions) of a day
CREATE TABLE bank_securities_fund_action (
    action_date CHAR(8)       NOT NULL,
    ref_no      VARCHAR(50)   NOT NULL,
    client_id   VARCHAR(50)   NULL,
    action_code VARCHAR(20)   NULL,
    ccy         VARCHAR(10)   NULL,
    amount      DECIMAL(20,2) NULL
);
CREATE PROCEDURE proc_Generate_BELRAREL_Ref_Action(IN p_date VARCHAR(8))
    SELECT ref_no, client_id, action_code, ccy, amount FROM bank_securities_fund_action WHERE action_date = p_date ORDER BY ref_no;

-- ExportClientDetail: the clients; an empty code gives every client
CREATE TABLE client (
    client_code VARCHAR(50)  NOT NULL PRIMARY KEY,
    client_name VARCHAR(200) NULL,
    id_no       VARCHAR(50)  NULL,
    phone       VARCHAR(50)  NULL
);
CREATE PROCEDURE proc_export_ClientDetails(IN p_client_code VARCHAR(50))
    SELECT client_code, client_name, id_no, phone FROM client WHERE p_client_code = '' OR client_code = p_client_code ORDER BY client_code;

-- ExcelExportAutoMatchedTrades: orders imported from VISION
CREATE TABLE VISION_ORDER_IMPORT (
    client_order_no VARCHAR(50)   NOT NULL,
    client_code     VARCHAR(50)   NULL,
    product_code    VARCHAR(50)   NULL,
    qty             DECIMAL(20,4) NULL,
    price           DECIMAL(20,6) NULL,
    transcode       VARCHAR(20)   NULL,
    TransStatus     VARCHAR(20)   NULL,
    settle_date     CHAR(8)       NULL,
    create_time     DATETIME      NULL
);

-- ============================================================================ client
-- The OBMENO lite client (StartClientLite, obmeno). Its own tables; the market and product tables
-- carry the prefix client_ so as not to meet the back office's tables of those names.

-- The users the client can take as logged on (.config LogonUser), and each user's remarks (the
-- quote vendors' sign-ins, read by ISecurityService.getUserRemarks).
CREATE TABLE sys_user (
    user_code             VARCHAR(50)  NOT NULL PRIMARY KEY,
    user_name             VARCHAR(200) NULL,
    site_id               VARCHAR(50)  NOT NULL,
    language              VARCHAR(10)  NOT NULL,   -- eng, big5 or gb
    default_exchange_code VARCHAR(20)  NULL
);

CREATE TABLE sys_user_remark (
    user_code    VARCHAR(50)  NOT NULL,
    remark_key   VARCHAR(100) NOT NULL,
    remark_value VARCHAR(500) NULL,
    PRIMARY KEY (user_code, remark_key)
);

-- The messages shown to the user (ClientInfo.msg), by key and language.
CREATE TABLE sys_message (
    msg_key  VARCHAR(100) NOT NULL,
    language VARCHAR(10)  NOT NULL,
    msg_text VARCHAR(500) NOT NULL,
    PRIMARY KEY (msg_key, language)
);

-- The main form's functions: each opens a view, class_name being its type ("namespace.Class, assembly").
CREATE TABLE sys_function (
    function_code VARCHAR(100) NOT NULL PRIMARY KEY,
    function_name VARCHAR(200) NOT NULL,
    class_name    VARCHAR(300) NOT NULL,
    seq           INT          NOT NULL
);

-- The client's settings: one row a field of the settings object that its group names
-- (ServerSetting, OBMENOSystemFeature); a flag is 'Y' or 'N'.
CREATE TABLE client_setting (
    setting_group VARCHAR(50)   NOT NULL,
    setting_name  VARCHAR(100)  NOT NULL,
    setting_value VARCHAR(1000) NULL,
    PRIMARY KEY (setting_group, setting_name)
);

-- Markets and products as the client looks them up; product_id is exchange_code:product_code.
CREATE TABLE client_exchange (
    exchange_code VARCHAR(20)  NOT NULL PRIMARY KEY,
    name          VARCHAR(200) NOT NULL,
    dzhi_flag     CHAR(1)      NOT NULL DEFAULT 'N'   -- has DZHI charts
);

CREATE TABLE client_product (
    product_id    VARCHAR(60)  NOT NULL PRIMARY KEY,
    exchange_code VARCHAR(20)  NOT NULL,
    product_code  VARCHAR(40)  NOT NULL,
    name          VARCHAR(200) NOT NULL,
    status        CHAR(1)      NOT NULL,   -- A active, S suspended
    product_group VARCHAR(40)  NULL
);

CREATE TABLE client_product_group (
    exchange_code VARCHAR(20)  NOT NULL,
    product_group VARCHAR(40)  NOT NULL,
    name          VARCHAR(200) NOT NULL,
    PRIMARY KEY (exchange_code, product_group)
);

-- Shortcuts (a code with '#') and the product code each stands for.
CREATE TABLE client_product_shortcut (
    exchange_code VARCHAR(20) NOT NULL,
    shortcut      VARCHAR(40) NOT NULL,
    product_code  VARCHAR(40) NOT NULL,
    PRIMARY KEY (exchange_code, shortcut)
);

-- A quote vendor's market and product group for ours (mapping_code DZHI).
CREATE TABLE product_group_mapping (
    mapping_code          VARCHAR(20) NOT NULL,
    exchange_code         VARCHAR(20) NOT NULL,
    product_group         VARCHAR(40) NOT NULL,
    mapping_exchange      VARCHAR(20) NOT NULL,
    mapping_product_group VARCHAR(40) NOT NULL,
    PRIMARY KEY (mapping_code, exchange_code, product_group)
);

-- A user's sign-in at each quote vendor (iv_code), and the vendors' pages for anonymous users.
CREATE TABLE price_quote_access (
    user_code         VARCHAR(50)  NOT NULL,
    iv_code           VARCHAR(20)  NOT NULL,
    login_id          VARCHAR(100) NULL,
    password          VARCHAR(100) NULL,
    iv_broker_code    VARCHAR(50)  NULL,
    iv_param          VARCHAR(200) NULL,
    rt_quote_page_url VARCHAR(500) NULL,
    PRIMARY KEY (user_code, iv_code)
);

CREATE TABLE rt_quote_url (
    iv_code           VARCHAR(20)  NOT NULL,
    exchange_code     VARCHAR(20)  NOT NULL,
    url_rank          INT          NOT NULL,
    iv_broker_code    VARCHAR(50)  NULL,
    iv_param          VARCHAR(200) NULL,
    rt_quote_page_url VARCHAR(500) NULL,
    PRIMARY KEY (iv_code, exchange_code, url_rank)
);

-- The client's named commands. A lookup box (UICombo, the product lookup) runs "Lookup." + its key.
INSERT INTO sys_command (command_name, command) VALUES
    ('Lookup.EXCHANGE', 'SELECT exchange_code, name FROM client_exchange ORDER BY exchange_code'),
    ('Lookup.EXCHANGE_DZHI', 'SELECT exchange_code, name FROM client_exchange WHERE dzhi_flag = ''Y'' ORDER BY exchange_code'),
    ('Lookup.PRODUCT', 'SELECT product_id, exchange_code, product_code, name, status FROM client_product WHERE exchange_code LIKE @exchange_code AND status = ''A'' ORDER BY exchange_code, product_code'),
    ('PatsOrderRouter.GetProductGroupMapping', 'SELECT exchange_code, product_group, mapping_exchange, mapping_product_group FROM product_group_mapping WHERE mapping_code = @mapping_code'),
    ('DzhiMktData.GetPriceQuoteAccess', 'SELECT iv_code, login_id, password, iv_broker_code, iv_param, rt_quote_page_url FROM price_quote_access WHERE user_code = @cacc_user_code'),
    ('RTQuotes.GetURL', 'SELECT iv_broker_code, iv_param, rt_quote_page_url FROM rt_quote_url WHERE iv_code = @iv_code AND url_rank = @rank AND exchange_code = @exchange_code');

-- ============================================================================ Excel uploads
-- The Excel uploads: CACC channel info, currencies, cash positions, client accounts, portfolio,
-- products and trading groups.

-- The profile settings these jobs read by name.
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS custodian_code VARCHAR(50) NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS channel_type VARCHAR(20) NULL;        -- ExcelUploadPortfolio
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS a_channel_type VARCHAR(20) NULL;      -- ExcelUploadProductStock
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS trading_group_code VARCHAR(200) NULL; -- comma-separated
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS portfolio_file VARCHAR(200) NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS sheet_name VARCHAR(100) NULL;         -- ExcelUploadProductInfo

-- ExcelUploadCACCChannelInfo and RALNENIXExcelUploadCACCChannelInfo (CaccChannelInfoRow.TABLE_NAME).
CREATE TABLE IF NOT EXISTS cacc_channel_info (
    acct_no      VARCHAR(50)  NULL,
    channel_code VARCHAR(50)  NULL,
    channel_name VARCHAR(200) NULL
);

-- ExcelUploadCCY: currencies.
CREATE TABLE IF NOT EXISTS excel_upload_ccy (
    ccy      VARCHAR(10)   NOT NULL,
    ccy_name VARCHAR(100)  NULL,
    rate     DECIMAL(20,8) NULL
);

-- ExcelUploadCCYPOSANG: currency positions.
CREATE TABLE IF NOT EXISTS excel_upload_ccy_posang (
    acct_no  VARCHAR(50)   NOT NULL,
    ccy      VARCHAR(10)   NULL,
    position_amt DECIMAL(20,2) NULL
);

-- ExcelUploadCashPosition: cash positions.
CREATE TABLE IF NOT EXISTS excel_upload_cash_position (
    acct_code    VARCHAR(50)   NOT NULL,
    ccy          VARCHAR(10)   NULL,
    cash_balance DECIMAL(20,2) NULL
);

-- ExcelUploadClientAcc: client accounts (and, for GARTEVO BOS SMS, their phones).
CREATE TABLE IF NOT EXISTS excel_upload_clientacc (
    client_code  VARCHAR(50)  NOT NULL,
    acct_code    VARCHAR(50)  NULL,
    acct_name    VARCHAR(200) NULL,
    phone_type   VARCHAR(10)  NULL,
    phone_no     VARCHAR(50)  NULL,
    contact_desc VARCHAR(50)  NULL
);

-- ExcelUploadPortfolio: the product look-ups, the BOS custodian, the trading groups, and the
-- queue its holding records are stored in (lib's ProcessQueue).
CREATE TABLE IF NOT EXISTS product (
    product_id            BIGINT       NOT NULL PRIMARY KEY,
    product_code          VARCHAR(50)  NULL,
    product_name          VARCHAR(200) NULL,
    isin_code             VARCHAR(20)  NULL,
    bank_ref              VARCHAR(50)  NULL,
    location_code         VARCHAR(20)  NULL,
    product_group         VARCHAR(40)  NULL,
    product_sub_type_code VARCHAR(40)  NULL,
    region_id             VARCHAR(20)  NULL,
    ccy                   VARCHAR(10)  NULL,
    iu                    VARCHAR(20)  NULL
);
CREATE TABLE IF NOT EXISTS product_group (
    product_group VARCHAR(40) NOT NULL PRIMARY KEY,
    ast_class     VARCHAR(20) NULL
);
CREATE TABLE IF NOT EXISTS custodian_code (
    custodian_code VARCHAR(50) NOT NULL PRIMARY KEY,
    bic_code       VARCHAR(20) NULL
);
-- ExcelUploadTradingGroup fills it (TradingGroupRow.TABLE_NAME).
CREATE TABLE IF NOT EXISTS trading_group (
    tg_code          VARCHAR(50)  NOT NULL PRIMARY KEY,
    acct_centre_code VARCHAR(50)  NULL,
    acct_centre_desc VARCHAR(200) NULL
);
CREATE TABLE IF NOT EXISTS process_queue (
    queue_date DATETIME     NULL,
    remark     VARCHAR(200) NULL,
    row_data   TEXT         NULL
);

-- ExcelUploadProductBonds: bonds.
CREATE TABLE IF NOT EXISTS excel_upload_product_bonds (
    product_code  VARCHAR(50)   NOT NULL,
    isin_code     VARCHAR(20)   NULL,
    coupon        DECIMAL(10,4) NULL,
    maturity_date DATE          NULL
);

-- ExcelUploadProductDailyStat: a product's statistics of a day.
CREATE TABLE IF NOT EXISTS excel_upload_product_daily_stat (
    stat_date    DATE          NULL,
    product_code VARCHAR(50)   NOT NULL,
    volume       DECIMAL(20,4) NULL,
    turnover     DECIMAL(20,2) NULL
);

-- ExcelUploadProductMonthlyStat: a product's statistics of a month (sheet "Portfolio").
CREATE TABLE IF NOT EXISTS excel_upload_product_monthly_stat (
    stat_month   VARCHAR(6)    NULL,   -- yyyyMM
    product_code VARCHAR(50)   NOT NULL,
    volume       DECIMAL(20,4) NULL,
    turnover     DECIMAL(20,2) NULL
);

-- ExcelUploadProductEligible: the products eligible (Y/N).
CREATE TABLE IF NOT EXISTS excel_upload_product_eligible (
    product_code  VARCHAR(50) NOT NULL,
    eligible_flag CHAR(1)     NULL
);

-- ExcelUploadProductInfo: product information (sheet named by the profile's sheet_name).
CREATE TABLE IF NOT EXISTS excel_upload_product_info (
    product_code  VARCHAR(50)  NOT NULL,
    product_name  VARCHAR(200) NULL,
    isin_code     VARCHAR(20)  NULL,
    ccy           VARCHAR(10)  NULL,
    product_group VARCHAR(40)  NULL
);

-- ExcelUploadProductStock: products with their GARDENOR type and sub-type (ToGARDENORProductType).
CREATE TABLE IF NOT EXISTS excel_upload_product_stock (
    product_code     VARCHAR(50)  NOT NULL,
    product_name     VARCHAR(200) NULL,
    product_type     VARCHAR(40)  NULL,
    product_sub_type VARCHAR(40)  NULL
);

-- ExcelUploadProductTradeTicket (the table its code names).
CREATE TABLE IF NOT EXISTS csv_upload_product_trade_ticket (
    ticket_no    VARCHAR(50)   NOT NULL,
    trade_date   DATE          NULL,
    client_code  VARCHAR(50)   NULL,
    product_code VARCHAR(50)   NULL,
    side         CHAR(1)       NULL,
    qty          DECIMAL(20,4) NULL,
    price        DECIMAL(20,6) NULL
);

-- ============================================================================ GARTEVO and CYVILOR exports
-- The GARTEVO and CYVILOR exports, client statements and reports.

-- getDateLookup of the GARTEVO/CYVILOR exports: the days added to the run date to give the date exported
-- (the first day of the history, for ExportClientTradeHistoryGARTEVO).
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS sql_param_value VARCHAR(20) NULL;

-- The business days (TransUtil, ExportClientBackDayTradeGARTEVO's calendar check).
CREATE TABLE IF NOT EXISTS ref_calendar (
    date_of_day DATE NOT NULL PRIMARY KEY
);

-- ExportAuditTrailListingGARTEVO: what the users did, listed by day.
CREATE TABLE IF NOT EXISTS audit_trail (
    audit_time    DATETIME     NOT NULL,
    user_code     VARCHAR(50)  NULL,
    function_code VARCHAR(50)  NULL,
    action        VARCHAR(20)  NULL,
    description   VARCHAR(200) NULL
);

-- The clients' cash in (I) and out (O), between their bank account and their securities account:
-- ExportCashInOutGARTEVO, ExportClientFundTransactionForGLPostingGARTEVO, ExportClientReportsGARTEVO,
-- ExportClientStatement, ExportBatchBankToSecCYVILOR (I), ExportBatchSecToBankCYVILOR (O).
CREATE TABLE IF NOT EXISTS cash_in_out (
    ref_no       VARCHAR(50)   NOT NULL,
    client_code  VARCHAR(50)   NULL,
    txn_date     DATE          NULL,
    in_out       CHAR(1)       NULL,
    ccy          VARCHAR(10)   NULL,
    amount       DECIMAL(18,2) NULL,
    bank_acct_no VARCHAR(50)   NULL
);

-- The clients' trades (B buy, S sell): ExportClientTradeHistoryGARTEVO, ExportClientStatement.
CREATE TABLE IF NOT EXISTS client_trade (
    trade_no     VARCHAR(50)   NOT NULL,
    client_code  VARCHAR(50)   NULL,
    trade_date   DATE          NULL,
    product_code VARCHAR(50)   NULL,
    buy_sell     CHAR(1)       NULL,
    qty          DECIMAL(18,0) NULL,
    price        DECIMAL(18,4) NULL,
    amount       DECIMAL(18,2) NULL,
    ccy          VARCHAR(10)   NULL
);

-- The clients' holdings and cash balances: ExportClientReportsGARTEVO, and the named command
-- Client_ProductPosition_by_Currency of ExportClientCashPositionCyvilor.
CREATE TABLE IF NOT EXISTS client_product_position (
    client_code  VARCHAR(50)   NOT NULL,
    product_code VARCHAR(50)   NOT NULL,
    ccy          VARCHAR(10)   NULL,
    qty          DECIMAL(18,0) NULL,
    market_value DECIMAL(18,2) NULL
);
CREATE TABLE IF NOT EXISTS client_cash_balance (
    client_code VARCHAR(50)   NOT NULL,
    ccy         VARCHAR(10)   NOT NULL,
    balance     DECIMAL(18,2) NULL
);

-- ExportClientCashPositionCyvilor: the positions by currency of each business date (yyyyMMdd).
CREATE TABLE IF NOT EXISTS Export_ClientCashPosition (
    buss_date   CHAR(8)       NOT NULL,
    client_code VARCHAR(50)   NULL,
    ccy         VARCHAR(10)   NULL,
    amount      DECIMAL(18,2) NULL
);

-- ExportClientInterestStatementGARTEVO: the interest of each client's balance, day by day.
CREATE TABLE IF NOT EXISTS client_interest (
    client_code   VARCHAR(50)   NOT NULL,
    ccy           VARCHAR(10)   NOT NULL,
    interest_date DATE          NOT NULL,
    balance       DECIMAL(18,2) NULL,
    interest_rate DECIMAL(9,6)  NULL,
    interest_amt  DECIMAL(18,2) NULL
);

-- ExportOrderGARTEVO: the clients' orders.
CREATE TABLE IF NOT EXISTS client_order (
    order_no               VARCHAR(50)   NOT NULL,
    client_code            VARCHAR(50)   NULL,
    order_date             DATE          NULL,
    product_code           VARCHAR(50)   NULL,
    buy_sell               CHAR(1)       NULL,
    qty                    DECIMAL(18,0) NULL,
    price                  DECIMAL(18,4) NULL,
    order_type             VARCHAR(20)   NULL,
    hold_release_condition VARCHAR(20)   NULL,
    last_release_condition VARCHAR(20)   NULL,
    order_status           VARCHAR(20)   NULL
);

-- ExportClientStatement: each client's cash in/out and trades of a day, as money in (+) and out (-).
CREATE OR REPLACE PROCEDURE proc_export_ClientStatement(IN p_date DATE)
    SELECT client_code, txn_date AS statement_date, ref_no, IF(in_out = 'I', 'CASH IN', 'CASH OUT') AS description,
           ccy, IF(in_out = 'I', amount, -amount) AS amount
      FROM cash_in_out WHERE txn_date = p_date
    UNION ALL
    SELECT client_code, trade_date, trade_no, CONCAT(IF(buy_sell = 'B', 'BUY ', 'SELL '), qty, ' ', product_code, ' @ ', price),
           ccy, IF(buy_sell = 'B', -amount, amount)
      FROM client_trade WHERE trade_date = p_date
    ORDER BY client_code, ref_no;

-- ============================================================================ CACC credit and cash jobs
-- CACC credit, transaction balance, cash-move, cash-out, user-list and CME audit-trail jobs.

-- CSVUploadCaccCredit fills it (upload_table_name), CSVExportCaccCredit writes it out.
CREATE TABLE IF NOT EXISTS cacc_credit (
    acct_no      VARCHAR(50)   NULL,
    ccy          VARCHAR(10)   NULL,
    credit_limit DECIMAL(18,2) NULL,
    expiry_date  DATE          NULL,
    remark       VARCHAR(200)  NULL,
    create_by    VARCHAR(50)   NULL,
    create_time  DATETIME      NULL
);

-- CSVUploadCaccCreditHistory fills it (upload_table_name), CSVExportCaccCreditHistory writes it out.
CREATE TABLE IF NOT EXISTS cacc_credit_history (
    credit_date  DATE          NULL,
    acct_no      VARCHAR(50)   NULL,
    ccy          VARCHAR(10)   NULL,
    credit_limit DECIMAL(18,2) NULL,
    remark       VARCHAR(200)  NULL,
    create_by    VARCHAR(50)   NULL,
    create_time  DATETIME      NULL
);

-- CSVUploadCaccTranBal: CACC transaction balances of a business date (upload_table_name).
CREATE TABLE IF NOT EXISTS cacc_tran_bal (
    buss_date DATE          NULL,
    acct_no   VARCHAR(50)   NULL,
    ccy       VARCHAR(10)   NULL,
    tran_bal  DECIMAL(18,2) NULL,
    create_by VARCHAR(50)   NULL
);

-- CSVGTSCaccCashMoveExportGARTEVO / SELVINIA: the day's CACC cash moves (D debit, C credit) and their result.
CREATE TABLE IF NOT EXISTS cacc_cash_move (
    move_date DATE          NOT NULL,
    ref_no    VARCHAR(50)   NOT NULL,
    acct_no   VARCHAR(50)   NULL,
    ccy       VARCHAR(10)   NULL,
    dbcr      CHAR(1)       NULL,
    amount    DECIMAL(18,2) NULL,
    status    VARCHAR(20)   NULL
);

-- CSVCashOutExportQUASATIX: cash-out records.
CREATE TABLE IF NOT EXISTS cash_out (
    ref_no       VARCHAR(50)   NOT NULL,
    out_date     DATE          NULL,
    client_code  VARCHAR(50)   NULL,
    ccy          VARCHAR(10)   NULL,
    amount       DECIMAL(18,2) NULL,
    bank_acct_no VARCHAR(50)   NULL
);

-- CSVCMEExportAuditTrail: the CME Globex audit trail of a trade date, one column a heading of l_header.
CREATE TABLE IF NOT EXISTS cme_audit_trail (
    trade_date                 DATE         NOT NULL,
    `Sending Timestamps`       VARCHAR(30)  NULL,
    `Receiving Timestamps`     VARCHAR(30)  NULL,
    `Message Direction`        VARCHAR(30)  NULL,
    `Operator ID`              VARCHAR(30)  NULL,
    `Self-Match Prevention ID` VARCHAR(30)  NULL,
    `Account Number`           VARCHAR(30)  NULL,
    `Session ID`               VARCHAR(30)  NULL,
    `Executing Firm ID`        VARCHAR(30)  NULL,
    `Manual Order Identifier`  VARCHAR(30)  NULL,
    `Message Type`             VARCHAR(30)  NULL,
    `Customer Type Indicator`  VARCHAR(30)  NULL,
    `Origin`                   VARCHAR(30)  NULL,
    `CME Globex Message ID`    VARCHAR(30)  NULL,
    `Message Link ID`          VARCHAR(30)  NULL,
    `Order Flow ID`            VARCHAR(30)  NULL,
    `Spread/Leg Link ID`       VARCHAR(30)  NULL,
    `Instrument Description`   VARCHAR(200) NULL,
    `Market Segment ID`        VARCHAR(30)  NULL,
    `Client Order ID`          VARCHAR(30)  NULL,
    `CME Globex Order ID`      VARCHAR(30)  NULL,
    `Buy/Sell Indicator`       VARCHAR(30)  NULL,
    `Quantity`                 VARCHAR(30)  NULL,
    `Limit Price`              VARCHAR(30)  NULL,
    `Stop Price`               VARCHAR(30)  NULL,
    `Order Type`               VARCHAR(30)  NULL,
    `Order Qualifier`          VARCHAR(30)  NULL,
    `IFM Flag`                 VARCHAR(30)  NULL,
    `Display Quantity`         VARCHAR(30)  NULL,
    `Minimum Quantity`         VARCHAR(30)  NULL,
    `Country of Origin`        VARCHAR(30)  NULL,
    `Fill Price`               VARCHAR(30)  NULL,
    `Fill Quantity`            VARCHAR(30)  NULL,
    `Cumulative Quantity`      VARCHAR(30)  NULL,
    `Remaining Quantity`       VARCHAR(30)  NULL,
    `Aggressor Flag`           VARCHAR(30)  NULL,
    `Source of Cancellation`   VARCHAR(30)  NULL,
    `Reject Reason`            VARCHAR(30)  NULL,
    `Processed Quotes`         VARCHAR(30)  NULL,
    `Cross ID`                 VARCHAR(30)  NULL,
    `Quote Request ID`         VARCHAR(30)  NULL,
    `Message Quote ID`         VARCHAR(30)  NULL,
    `Quote Entry ID`           VARCHAR(30)  NULL,
    `Bid Price`                VARCHAR(30)  NULL,
    `Bid Size`                 VARCHAR(30)  NULL,
    `Offer Price`              VARCHAR(30)  NULL,
    `Offer Size`               VARCHAR(30)  NULL
);

-- ============================================================================ margin tiers and client accounts
-- Margin tiers, Vision short-sell trading groups and client-account files.
-- CSVUploadMarginTier checks each tier's product in `product` (created with the Excel uploads).

-- CSVUploadMarginTier fills it (upload_table_name), CSVExportMarginTier writes it out.
CREATE TABLE IF NOT EXISTS margin_tier (
    product_code VARCHAR(50) NOT NULL,
    margin_tier  VARCHAR(20) NULL,
    buss_date    DATE        NULL,
    create_time  DATETIME    NULL,
    create_user  VARCHAR(50) NULL
);

-- CSVUploadVisionShortsellTradingGroup (upload_table_name): the trading groups that may sell short on Vision.
CREATE TABLE IF NOT EXISTS vision_shortsell_trading_group (
    tg_code VARCHAR(50) NOT NULL
);

-- CSVUploadClientAccALBEVIO: the client accounts of the ALBEVIO (FoxPro) file; checksum marks the file.
CREATE TABLE IF NOT EXISTS csv_upload_clientacc (
    client_id           VARCHAR(50)  NULL,
    client_control_acct VARCHAR(50)  NULL,
    dc_flag             VARCHAR(10)  NULL,
    DEMAPP              VARCHAR(10)  NULL,
    create_time         DATETIME     NULL,
    create_by           VARCHAR(50)  NULL,
    checksum            VARCHAR(100) NULL
);

-- The client accounts: ClientAccountImport fills it (upload_table_name), ClientAccountExport writes it
-- out, CSVUploadClientAccALBEVIO looks the account up.
CREATE TABLE IF NOT EXISTS Client_account (
    client_code     VARCHAR(50) NOT NULL,
    control_acct_no VARCHAR(50) NULL
);

-- ============================================================================ BCAN, HKIDR, B2H and BRADAVIA jobs
-- BCAN and HKIDR client-identifier files, B2H day-begin and day-end files, BRADAVIA files.

-- UploadBCAN (UploadBCANAffiliate): which entries of the affiliates' zip to take (the end of
-- their names; empty takes every entry).
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS zip_format VARCHAR(100) NULL;

-- BCANExportAuthorizedTTEPList: the trade-through exchange participants we authorise.
CREATE TABLE IF NOT EXISTS bcan_authorized_ttep (
    ttep_code VARCHAR(20)  NOT NULL,
    ttep_name VARCHAR(200) NULL
);

-- BCANUploadAuthorizedTTEPResponse: the exchange's response to that list.
CREATE TABLE IF NOT EXISTS bcan_ttep_response (
    ttep_code     VARCHAR(20)  NULL,
    status        VARCHAR(20)  NULL,
    reject_reason VARCHAR(200) NULL,
    create_time   DATETIME     NULL
);

-- BCANUploadHKExBCANResponse: the exchange's BCAN response files (ours and the affiliates').
CREATE TABLE IF NOT EXISTS bcan_hkex_response (
    file_name   VARCHAR(200) NULL,
    bcan        VARCHAR(20)  NULL,
    status      VARCHAR(20)  NULL,
    error_code  VARCHAR(20)  NULL,
    create_time DATETIME     NULL
);

-- UploadBCAN (result, full image, mapping from BOS, client type, affiliates' files) and ExportBCAN.
CREATE TABLE IF NOT EXISTS bcan_result (
    recno       INT          NULL,
    bcan        VARCHAR(20)  NULL,
    result_code VARCHAR(20)  NULL,
    result_desc VARCHAR(200) NULL
);
CREATE TABLE IF NOT EXISTS bcan_full_image (
    bcan        VARCHAR(20)  NULL,
    client_name VARCHAR(200) NULL,
    id_type     VARCHAR(10)  NULL,
    id_no       VARCHAR(50)  NULL,
    id_country  VARCHAR(10)  NULL
);
CREATE TABLE IF NOT EXISTS bcan_mapping (
    bcan        VARCHAR(20)  NULL,
    client_code VARCHAR(50)  NULL,
    client_name VARCHAR(200) NULL,
    id_type     VARCHAR(10)  NULL,
    id_no       VARCHAR(50)  NULL,
    id_country  VARCHAR(10)  NULL
);
CREATE TABLE IF NOT EXISTS bcan_client_type (
    client_code VARCHAR(50) NULL,
    client_type VARCHAR(10) NULL
);
CREATE TABLE IF NOT EXISTS bcan_affiliate_file (
    type      VARCHAR(20)   NOT NULL,
    file_name VARCHAR(200)  NOT NULL,
    line_no   INT           NOT NULL,
    line_text VARCHAR(1000) NULL
);

-- UploadHKIDR: result and report result (upload_type RESULT / RPT), full image, mapping (from BOS
-- or eBroker), client type.
CREATE TABLE IF NOT EXISTS hkidr_result (
    upload_type VARCHAR(20)  NULL,
    recno       INT          NULL,
    bcan        VARCHAR(20)  NULL,
    result_code VARCHAR(20)  NULL,
    result_desc VARCHAR(200) NULL
);
CREATE TABLE IF NOT EXISTS hkidr_full_image (
    bcan        VARCHAR(20)  NULL,
    client_name VARCHAR(200) NULL,
    id_type     VARCHAR(10)  NULL,
    id_no       VARCHAR(50)  NULL,
    id_country  VARCHAR(10)  NULL
);
CREATE TABLE IF NOT EXISTS hkidr_mapping (
    bcan        VARCHAR(20)  NULL,
    client_code VARCHAR(50)  NULL,
    client_name VARCHAR(200) NULL,
    id_type     VARCHAR(10)  NULL,
    id_no       VARCHAR(50)  NULL,
    id_country  VARCHAR(10)  NULL
);
CREATE TABLE IF NOT EXISTS hkidr_client_type (
    client_code VARCHAR(50) NULL,
    client_type VARCHAR(10) NULL
);

-- ExportB2HDayEndFiles (currency reference, trades, PELVODEX = the positions) and
-- UploadB2HDayBeginFiles (positions, products, settlement trade matching).
CREATE TABLE IF NOT EXISTS b2h_ccy_ref (
    ccy      VARCHAR(10)   NOT NULL,
    ccy_name VARCHAR(100)  NULL,
    rate     DECIMAL(20,8) NULL
);
CREATE TABLE IF NOT EXISTS b2h_trade (
    trade_no     VARCHAR(30)   NOT NULL,
    trade_date   DATE          NOT NULL,
    client_code  VARCHAR(50)   NULL,
    product_code VARCHAR(50)   NULL,
    buy_sell     CHAR(1)       NULL,
    qty          DECIMAL(20,4) NULL,
    price        DECIMAL(20,6) NULL,
    ccy          VARCHAR(10)   NULL
);
CREATE TABLE IF NOT EXISTS b2h_position (
    client_code  VARCHAR(50)   NULL,
    product_code VARCHAR(50)   NULL,
    qty          DECIMAL(20,4) NULL
);
CREATE TABLE IF NOT EXISTS b2h_product (
    product_code VARCHAR(50)  NULL,
    product_name VARCHAR(200) NULL,
    ccy          VARCHAR(10)  NULL
);
CREATE TABLE IF NOT EXISTS b2h_settle_trade_match (
    trade_no     VARCHAR(30) NULL,
    settle_date  DATE        NULL,
    match_status VARCHAR(20) NULL
);

-- ExportBRADAVIA: the BO reference tables, one a file.
CREATE TABLE IF NOT EXISTS bostaff (staff_code VARCHAR(50) NOT NULL, staff_name VARCHAR(200) NULL);
CREATE TABLE IF NOT EXISTS bocltgrp (group_code VARCHAR(50) NOT NULL, group_name VARCHAR(200) NULL);
CREATE TABLE IF NOT EXISTS borsklvl (risk_level VARCHAR(20) NOT NULL, risk_desc VARCHAR(200) NULL);
CREATE TABLE IF NOT EXISTS bolvldef (level_code VARCHAR(20) NOT NULL, level_desc VARCHAR(200) NULL);
CREATE TABLE IF NOT EXISTS bosvrchg (charge_code VARCHAR(20) NOT NULL, charge_desc VARCHAR(200) NULL, rate DECIMAL(20,6) NULL);
CREATE TABLE IF NOT EXISTS boglexrt (ccy VARCHAR(10) NOT NULL, rate DECIMAL(20,8) NULL);

-- UploadAvgCostBRADAVIA, UploadCaccBankAccBRADAVIA
CREATE TABLE IF NOT EXISTS bradavia_avg_cost (
    client_code  VARCHAR(50)   NULL,
    product_code VARCHAR(50)   NULL,
    avg_cost     DECIMAL(20,6) NULL
);
CREATE TABLE IF NOT EXISTS bradavia_cacc_bank_acc (
    client_code VARCHAR(50) NULL,
    bank_code   VARCHAR(20) NULL,
    bank_acc_no VARCHAR(50) NULL,
    ccy         VARCHAR(10) NULL
);

-- ============================================================================ fund, fee and IPO exports
-- Fund, fee, IPO, stock-master, intraday, margin-ratio, stock-transaction and notification exports.
-- Needs (created in other sections): product (Excel uploads), ref_calendar (GARTEVO and CYVILOR exports).

-- ExportStatementNotificationsQUASATIX: PARAMETER_CODE1 = the template-format XML file (may be empty),
-- PARAMETER_CODE2 = the e-mail language of clients whose language is neither EN nor CH.
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS PARAMETER_CODE1 VARCHAR(500) NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS PARAMETER_CODE2 VARCHAR(50) NULL;

-- ExportExchangeFeeRate, ExportGLHTEC: exchange fee rates from their start date; Tier_Str, Exchg_Fee_Rate and
-- Stamp_Duty_Rate hold one line ("\r\n") a tier.
CREATE TABLE IF NOT EXISTS exchange_fee_rate (
    exchg_code      VARCHAR(20)   NOT NULL,
    Currency        VARCHAR(10)   NOT NULL,
    start_date      DATE          NOT NULL,
    Tier_Str        VARCHAR(2000) NULL,
    Exchg_Fee_Rate  VARCHAR(2000) NULL,
    Stamp_Duty_Rate VARCHAR(2000) NULL
);
-- the rates in force on p_date: each exchange's and currency's latest start date up to then
CREATE OR REPLACE PROCEDURE prc_exp_exchgfeerate(IN p_date DATE)
    SELECT exchg_code, Currency, start_date, Tier_Str, Exchg_Fee_Rate, Stamp_Duty_Rate FROM exchange_fee_rate r
    WHERE start_date = (SELECT MAX(start_date) FROM exchange_fee_rate WHERE exchg_code = r.exchg_code AND Currency = r.Currency AND start_date <= p_date)
    ORDER BY exchg_code, Currency;
CREATE OR REPLACE PROCEDURE proc_export_exchangefee(IN p_date DATE)
    SELECT exchg_code, Currency, start_date, Tier_Str, Exchg_Fee_Rate, Stamp_Duty_Rate FROM exchange_fee_rate r
    WHERE start_date = (SELECT MAX(start_date) FROM exchange_fee_rate WHERE exchg_code = r.exchg_code AND Currency = r.Currency AND start_date <= p_date)
    ORDER BY exchg_code, Currency;

-- ExportEipoAPP, IASIAIPOExport: the IPO applications (APP) and the denied ones (APPDNY), same structure.
CREATE TABLE IF NOT EXISTS APP (
    ipo_id      VARCHAR(20)   NOT NULL,
    app_no      VARCHAR(20)   NOT NULL,
    app_date    DATE          NOT NULL,
    client_code VARCHAR(50)   NULL,
    id_type     VARCHAR(20)   NULL,
    id_number   VARCHAR(50)   NULL,
    id_country  VARCHAR(10)   NULL,
    qty         BIGINT        NULL,
    amount      DECIMAL(20,2) NULL
);
CREATE TABLE IF NOT EXISTS APPDNY LIKE APP;

-- ExcelExportIPOAERebate: each AE's rebate on the IPO applications of clients.
CREATE TABLE IF NOT EXISTS ipo_ae_rebate (
    rebate_date   DATE          NOT NULL,
    ipo_id        VARCHAR(20)   NOT NULL,
    ae_code       VARCHAR(20)   NOT NULL,
    client_code   VARCHAR(50)   NULL,
    app_qty       BIGINT        NULL,
    app_amount    DECIMAL(20,2) NULL,
    rebate_amount DECIMAL(20,2) NULL
);

-- ExportFundOrder: fund orders (RUN) and their result.
CREATE TABLE IF NOT EXISTS fund_order (
    order_no    VARCHAR(30)   NOT NULL,
    order_date  DATE          NOT NULL,
    client_code VARCHAR(50)   NULL,
    fund_code   VARCHAR(50)   NULL,
    buy_sell    VARCHAR(1)    NULL,
    units       DECIMAL(20,4) NULL,
    amount      DECIMAL(20,2) NULL,
    status      VARCHAR(20)   NULL
);

-- ExportFundTradeXML: fund trades, one column a field of the fund-trade XML message.
CREATE TABLE IF NOT EXISTS fund_trade (
    MessageId                   VARCHAR(50)   NOT NULL,
    Company                     VARCHAR(20)   NULL,
    Market                      VARCHAR(20)   NULL,
    SecurityReference           VARCHAR(50)   NULL,
    ExternalReferenceType       VARCHAR(20)   NULL,
    BuySellIndicator            VARCHAR(1)    NULL,
    TradeSetReference           VARCHAR(50)   NULL,
    TradeDate                   DATE          NOT NULL,
    TradeCurrency               VARCHAR(10)   NULL,
    DuplicateChecking           VARCHAR(1)    NULL,
    TradeSetTypeCode            VARCHAR(20)   NULL,
    TradeSetSubType             VARCHAR(20)   NULL,
    TradeSetSubType2            VARCHAR(20)   NULL,
    TradeLegReference           VARCHAR(50)   NULL,
    TradeLegExternalReference   VARCHAR(50)   NULL,
    AutomatedExecutionSystemRef VARCHAR(50)   NULL,
    SupervisorRelease           VARCHAR(1)    NULL,
    TradeLegType                VARCHAR(20)   NULL,
    PartyReference              VARCHAR(50)   NULL,
    TradeQuantity               DECIMAL(20,4) NOT NULL DEFAULT 0,
    TradeSourceCode             VARCHAR(20)   NULL,
    TradeConsideration          DECIMAL(20,2) NOT NULL DEFAULT 0,
    SettlementDate              DATE          NOT NULL,
    AllocationPrice             DECIMAL(20,6) NOT NULL DEFAULT 0,
    AllocationQuantity          DECIMAL(20,4) NOT NULL DEFAULT 0,
    AllocationType              VARCHAR(20)   NULL,
    AllocationPartyReference    VARCHAR(50)   NULL,
    ChargeCode                  VARCHAR(20)   NULL,
    ChargeCurrency              VARCHAR(10)   NULL,
    ChargeAmount                DECIMAL(20,2) NOT NULL DEFAULT 0,
    SUFEE                       DECIMAL(20,2) NOT NULL DEFAULT 0,
    ADCOM                       DECIMAL(20,2) NOT NULL DEFAULT 0,
    ROUND                       DECIMAL(20,2) NOT NULL DEFAULT 0
);

-- ExportReleaseHoldUnit: units held for clients, released on their release date (as release_hold_fund).
CREATE TABLE IF NOT EXISTS release_hold_unit (
    client_id    VARCHAR(50)   NOT NULL,
    product_code VARCHAR(50)   NOT NULL,
    qty          DECIMAL(20,4) NOT NULL,
    release_date DATE          NOT NULL
);
CREATE OR REPLACE PROCEDURE proc_export_ReleaseUnit()
    SELECT client_id, product_code, qty, release_date FROM release_hold_unit WHERE release_date <= CURDATE() ORDER BY client_id, product_code;

-- IntraDayTradeExport: the trade executions (the table of lib's TradeExecutionQueries; these columns only).
CREATE TABLE IF NOT EXISTS trade_execution (
    transact_date DATE          NULL,
    transact_type VARCHAR(1)    NULL,
    product_code  VARCHAR(50)   NULL,
    amount        DOUBLE        NULL,
    gross_amt     DOUBLE        NULL,
    net_amt       DOUBLE        NULL,
    client_code   VARCHAR(50)   NULL,
    broker_code   VARCHAR(50)   NULL
);

-- MarginRatioExport: each product's margin ratio of a day.
CREATE TABLE IF NOT EXISTS margin_ratio (
    ratio_date   DATE          NOT NULL,
    product_code VARCHAR(50)   NOT NULL,
    margin_ratio DECIMAL(10,4) NOT NULL,
    PRIMARY KEY (ratio_date, product_code)
);

-- ExportStatementNotificationsQUASATIX: the day's statement notifications (notify_type EMAIL or SMS), the stored
-- templates (template_code = EMAIL/SMS + statement type; each {column} of a template is the notification's value)
-- and the notifications' sequence.
CREATE TABLE IF NOT EXISTS statement_notification (
    stmt_date   DATE         NOT NULL,
    client_code VARCHAR(50)  NOT NULL,
    site_id     VARCHAR(20)  NULL,
    lang        VARCHAR(10)  NULL,
    stmt_type   VARCHAR(20)  NULL,
    notify_type VARCHAR(5)   NOT NULL,
    recipient   VARCHAR(200) NULL
);
CREATE TABLE IF NOT EXISTS statement_notification_template (
    lang          VARCHAR(10)   NOT NULL,
    site_id       VARCHAR(20)   NOT NULL,
    template_code VARCHAR(50)   NOT NULL,
    content       VARCHAR(4000) NULL,
    PRIMARY KEY (lang, site_id, template_code)
);
CREATE SEQUENCE IF NOT EXISTS seq_statement_notification;

-- SharpPointExportBackToFront: the accounts' positions of a day sent back to the SharpPoint front office.
CREATE TABLE IF NOT EXISTS sharppoint_back_to_front (
    position_date DATE          NOT NULL,
    acc_no        VARCHAR(20)   NOT NULL,
    product_code  VARCHAR(50)   NOT NULL,
    qty           DECIMAL(20,4) NOT NULL
);

-- ============================================================================ RALNENIX and SMARTS exports
-- The RALNENIX and SMARTS exports.

-- RALNENIXTradesExcludeMarketsExport: the markets whose trades it leaves out (comma-separated, e.g. 'US,SG').
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS exclude_markets VARCHAR(200) NULL;

-- The clients' trades (client_trade, GARTEVO and CYVILOR exports) and orders (client_order, the same): RALNENIXTradesExport,
-- RALNENIXTradesExcludeMarketsExport, RALNENIXBloombergExport, SMARTSTradesExport, RALNENIXOrdersExport.
-- A trade's market, which RALNENIXTradesExcludeMarketsExport leaves out by.
ALTER TABLE client_trade ADD COLUMN IF NOT EXISTS market VARCHAR(20) NULL;

-- RALNENIXMarginAcExport: the margin accounts.
CREATE TABLE IF NOT EXISTS margin_account (
    acct_no      VARCHAR(50)   NOT NULL PRIMARY KEY,
    client_code  VARCHAR(50)   NULL,
    acct_name    VARCHAR(200)  NULL,
    ccy          VARCHAR(10)   NULL,
    credit_limit DECIMAL(18,2) NULL
);

-- ============================================================================ CaccTradeUpload.cs uploads and exports
-- CaccTradeUpload.cs: its uploads (IPO master, CACC trades, custodian balances, CACC authorisations)
-- and its exports (CTP, SCN, IXTENIA, bank sub-account and 8Sec).

-- UploadIpoMaster (upload_table_name): the IPO master; a blank cell is NULL.
CREATE TABLE IF NOT EXISTS ipo_master (
    ipo_code     VARCHAR(50)   NULL,
    product_code VARCHAR(50)   NULL,
    product_name VARCHAR(200)  NULL,
    ccy          VARCHAR(10)   NULL,
    offer_price  DECIMAL(20,6) NULL,
    lot_size     INT           NULL,
    close_date   DATE          NULL,
    listing_date DATE          NULL
);

-- UploadCaccTrade (every layout) and CSVUploadCACCTrade (upload_table_name): CACC trades;
-- CSVUploadCACCTrade stamps buss_date, create_time and create_user.
CREATE TABLE IF NOT EXISTS cacc_trade (
    trade_ref    VARCHAR(50)   NULL,
    trade_date   DATE          NULL,
    settle_date  DATE          NULL,
    acct_no      VARCHAR(50)   NULL,
    product_code VARCHAR(50)   NULL,
    buy_sell     VARCHAR(10)   NULL,
    qty          DECIMAL(20,4) NULL,
    price        DECIMAL(20,6) NULL,
    ccy          VARCHAR(10)   NULL,
    broker_code  VARCHAR(50)   NULL,
    market       VARCHAR(10)   NULL,
    buss_date    DATE          NULL,
    create_time  DATETIME      NULL,
    create_user  VARCHAR(50)   NULL
);

-- ExcelUploadCustodianAccBal (upload_table_name): custodian account balances of a date.
CREATE TABLE IF NOT EXISTS custodian_acc_bal (
    custodian_code VARCHAR(50)   NULL,
    acct_no        VARCHAR(50)   NULL,
    ccy            VARCHAR(10)   NULL,
    balance        DECIMAL(20,2) NULL,
    bal_date       DATE          NULL
);

-- CSVUploadCaccAuth (upload_table_name): the persons authorised on CACC accounts.
CREATE TABLE IF NOT EXISTS cacc_auth (
    acct_no        VARCHAR(50)  NULL,
    auth_name      VARCHAR(200) NULL,
    auth_id_no     VARCHAR(50)  NULL,
    auth_type      VARCHAR(20)  NULL,
    effective_date DATE         NULL,
    expiry_date    DATE         NULL,
    create_by      VARCHAR(50)  NULL,
    create_time    DATETIME     NULL
);

-- ---------------------------------------------------------------------------- CaccTradeUpload.cs exports
-- The exports also read tables of other sections: cacc_cash_move (CACC credit and cash jobs: ExportTransCaccCashCTP,
-- the CACC cash transactions of the run's date), product (Excel uploads: CSVStockMasterExportSCN), trade_execution
-- (fund, fee and IPO exports: CSVTradeExecution8Sec), ref_calendar, client_product_position and client_cash_balance
-- (GARTEVO and CYVILOR exports:
-- CSVTradingCalExport8Sec, CSVStockBalanceExportIXTENIA / CSVStockBalanceExport8Sec, CSVCashBalanceExport8Sec).

-- NewBankSubAccClientExport: each client account's sub-account at the bank.
ALTER TABLE Client_account ADD COLUMN IF NOT EXISTS sub_acct_no VARCHAR(50) NULL;

-- CSVCorpActionExport8Sec: the US corporate actions that UploadUSCorpAction8SEC (product, client and reference uploads) loads; it
-- writes the dates as yyyyMMdd text.
CREATE TABLE IF NOT EXISTS ref_us_corp_action_labor (
    act_symbol   VARCHAR(50)  NULL,
    issue_name   VARCHAR(500) NULL,
    event_type   VARCHAR(50)  NULL,
    ex_date      VARCHAR(8)   NULL,
    record_date  VARCHAR(8)   NULL,
    payment_date VARCHAR(8)   NULL
);

-- CSVFxRateExport8Sec: each currency's exchange rate.
CREATE TABLE IF NOT EXISTS fx_rate (
    ccy  VARCHAR(10)   NOT NULL PRIMARY KEY,
    rate DECIMAL(20,8) NULL
);

-- ============================================================================ option, price, trade and cash uploads
-- Assignment summary, auto-exercise, capital adjustment, closing prices, DCASS holdings,
-- market-product mapping, trade execution, currencies, cash hold and cash in/out.
-- Needs (created in other sections): product, process_queue (Excel uploads), cash_in_out
-- (GARTEVO and CYVILOR exports), trade_execution (fund, fee and IPO exports).

-- The profile settings these jobs read by name.
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS interface_name VARCHAR(100) NULL;   -- MarketProductMapping, TradeExecution
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS trade_file VARCHAR(200) NULL;       -- DcassHoldingReconciliation
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS trade_file_path VARCHAR(500) NULL;  -- DcassHoldingReconciliation

-- AssignmentSummary: the options assigned to the accounts (the file's header names the columns).
CREATE TABLE IF NOT EXISTS assignment_summary (
    assign_date  DATE          NULL,
    acct_no      VARCHAR(50)   NOT NULL,
    series_code  VARCHAR(50)   NULL,
    call_put     CHAR(1)       NULL,
    strike_price DECIMAL(20,6) NULL,
    assigned_qty DECIMAL(20,4) NULL
);

-- ClosingPrice, and AutoExercise's underlying closing prices (TP013 U records).
CREATE TABLE IF NOT EXISTS closing_price (
    product_code VARCHAR(50)   NOT NULL,
    price_date   DATE          NULL,
    close_price  DECIMAL(20,6) NULL,
    create_time  DATETIME      NULL
);

-- AutoExercise: the option series of the TP013 file (S records).
CREATE TABLE IF NOT EXISTS exercise_series (
    series_code  VARCHAR(50)   NOT NULL,
    product_code VARCHAR(50)   NULL,
    call_put     CHAR(1)       NULL,
    strike_price DECIMAL(20,6) NULL,
    expiry_date  DATE          NULL,
    create_time  DATETIME      NULL
);

-- CapitalAdjustment: the TP011 events.
CREATE TABLE IF NOT EXISTS capital_adjustment (
    class_code     VARCHAR(50)   NOT NULL,
    effective_date DATE          NULL,
    event_type     VARCHAR(50)   NULL,
    adjust_factor  DECIMAL(20,8) NULL,
    create_time    DATETIME      NULL
);

-- MarketProductMapping (MarketProductMappingRow.TABLE_NAME).
CREATE TABLE IF NOT EXISTS market_product_mapping (
    market         VARCHAR(20)  NOT NULL,
    product_group  VARCHAR(40)  NULL,
    product_type   VARCHAR(40)  NULL,
    product_code   VARCHAR(50)  NULL,
    create_date    DATETIME     NULL,
    interface_name VARCHAR(100) NULL
);

-- TradeExecution stores every column of its parsed rows; lib's TradingSummaryQueries sums them.
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS rec_seq BIGINT NULL;
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS product_id BIGINT NULL;
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS cp_code VARCHAR(50) NULL;
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS cp_bic_code VARCHAR(20) NULL;
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS client_bic_code VARCHAR(20) NULL;
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS acct_centre VARCHAR(50) NULL;
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS file_name VARCHAR(100) NULL;
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS gardenor_product_code VARCHAR(50) NULL;
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS remark VARCHAR(200) NULL;
ALTER TABLE trade_execution ADD COLUMN IF NOT EXISTS imp_date DATETIME NULL;
CREATE TABLE IF NOT EXISTS trading_summary (
    summary_date  DATE        NOT NULL,
    product_code  VARCHAR(50) NULL,
    transact_type VARCHAR(1)  NULL,
    num_trades    INT         NULL,
    amount        DOUBLE      NULL,
    gross_amt     DOUBLE      NULL,
    net_amt       DOUBLE      NULL
);

-- UploadCCY: the currencies, its columns named as the file's header line names them.
CREATE TABLE IF NOT EXISTS upload_ccy (
    `CURRENCY CODE` VARCHAR(10)   NOT NULL,
    `CURRENCY NAME` VARCHAR(100)  NULL,
    `EXCHANGE RATE` DECIMAL(20,8) NULL
);

-- UploadCashHold: the BOS cash holds (action_code BOS) and their releases (RBOS) in one table;
-- prc_upd_CashHold stamps the rows just loaded with their file, release indicator and run.
CREATE TABLE IF NOT EXISTS cash_hold_upload (
    client_id          VARCHAR(50)   NULL,
    cash_client_acc_id VARCHAR(50)   NULL,
    cash_acc_id        VARCHAR(50)   NULL,
    trade_date         DATE          NULL,
    settle_date        DATE          NULL,
    trade_nbr          VARCHAR(50)   NULL,
    credit_acc         VARCHAR(50)   NULL,
    credit_ccy         VARCHAR(10)   NULL,
    credit_amt         DECIMAL(20,2) NULL,
    debit_acc          VARCHAR(50)   NULL,
    debit_ccy          VARCHAR(10)   NULL,
    debit_amt          DECIMAL(20,2) NULL,
    control_acct       VARCHAR(50)   NULL,
    cash_acc_no        VARCHAR(50)   NULL,
    amt                DECIMAL(20,2) NULL,
    buy_sell           CHAR(1)       NULL,
    upload_file        VARCHAR(1000) NULL,
    release_ind        CHAR(1)       NULL,
    seq                BIGINT        NULL,
    run_id             BIGINT        NULL
);
CREATE SEQUENCE IF NOT EXISTS seq_cash_hold;
CREATE SEQUENCE IF NOT EXISTS seq_cash_release_hold;
CREATE OR REPLACE PROCEDURE prc_upd_CashHold(IN p_File_name VARCHAR(1000), IN p_Release_Ind CHAR(1), IN p_Seq BIGINT, IN p_Run_Id BIGINT)
    UPDATE cash_hold_upload SET upload_file = p_File_name, release_ind = p_Release_Ind, seq = p_Seq, run_id = p_Run_Id
    WHERE upload_file IS NULL;

-- UploadCashInOut stores the cash movements into cash_in_out (GARTEVO and CYVILOR exports), its profile's
-- column_defination naming the fields by the table's columns.

-- ============================================================================ settings-driven uploads
-- The settings-driven uploaders, exchange fee rates and the YINS SFTP upload.
-- Needs (created in other sections): exchange_fee_rate (fund, fee and IPO exports), seq_report (product, client and
-- reference uploads).

-- UploadInterface: the settings of the generic upload (rows counted from 1, Y/N flags); column_seperator,
-- upload_table_name (one or more, separated by ",") and calc_batch are the profile's own.
-- self_defined_value: column=value type[:format],... (user, seq, filename, datetime, A1C1).
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS file_type VARCHAR(10) NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS excel_header_row INT NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS remove_row INT NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS start_row INT NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS remove_first_row VARCHAR(1) NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS encoding VARCHAR(20) NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS parse_csv_instead_of_gembox VARCHAR(1) NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS self_defined_value VARCHAR(500) NULL;
-- UploadDBFInterface: the DBF fields read as decimals, separated by ",".
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS decimal_cols VARCHAR(500) NULL;
-- UploadFileToSFTPYINS: the SFTP server.
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS host VARCHAR(100) NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS username VARCHAR(100) NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS port INT NULL;
ALTER TABLE Params_UploadExportFile ADD COLUMN IF NOT EXISTS password VARCHAR(100) NULL;

-- UploadInterface: the client cash file of the profile.
CREATE TABLE IF NOT EXISTS upload_interface_cash (
    client_code VARCHAR(50)   NULL,
    ccy         VARCHAR(10)   NULL,
    amount      DECIMAL(20,4) NULL,
    report_date DATE          NULL,
    file_name   VARCHAR(200)  NULL,
    upload_user VARCHAR(50)   NULL,
    upload_seq  BIGINT        NULL,
    upload_time DATETIME      NULL
);

-- UploadInSqlInterface: INSERT ... SELECT seq, time, file, user, <the file's columns>; its sequence is
-- "seq_" + the table name's last two characters.
CREATE TABLE IF NOT EXISTS upload_insql_is (
    upload_seq  BIGINT        NULL,
    upload_time DATETIME      NULL,
    upload_file VARCHAR(500)  NULL,
    upload_user VARCHAR(50)   NULL,
    client_code VARCHAR(50)   NULL,
    ccy         VARCHAR(10)   NULL,
    amount      DECIMAL(20,4) NULL
);
CREATE SEQUENCE IF NOT EXISTS seq_is;

-- UploadDBFInterface: the fields of the DBF file, then the run's sequence, time, file and user.
CREATE TABLE IF NOT EXISTS upload_dbf (
    client      VARCHAR(50)   NULL,
    amount      DECIMAL(20,4) NULL,
    trade_date  DATE          NULL,
    upload_seq  BIGINT        NULL,
    upload_time DATETIME      NULL,
    upload_file VARCHAR(500)  NULL,
    upload_user VARCHAR(50)   NULL
);

-- UploadFileLines: a text file, one line a row.
CREATE TABLE IF NOT EXISTS upload_file_lines (
    line_no INT           NOT NULL,
    line    VARCHAR(4000) NULL
);

-- ============================================================================ product, client and reference uploads
-- Products, product tiers and moves, IPO reference data, subscriptions and allotments, clients, fund orders,
-- HKEX trader ids, SP market trades, US corporate actions, BOC eDDA matching, ALVAVEX broker trades.
-- Needs (created in other sections): product, product_group (Excel uploads), Client_account (margin tiers and client
-- accounts), fund_order, APP, APPDNY (fund, fee and IPO exports), ipo_master, ref_us_corp_action_labor (CaccTradeUpload.cs).

-- UploadProduct: the product master of the profile's upload_table_name (product), its fields the profile's
-- record definitions (seed). UploadReferenceData: an IPO's product; UploadBrokerTradeALVAVEX: the product's
-- settlement settings (read through Product_v).
ALTER TABLE product ADD COLUMN IF NOT EXISTS short_name VARCHAR(100) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS chinese_name VARCHAR(200) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS nominal DECIMAL(20,6) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS lot_size INT NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS stockConnectInd VARCHAR(10) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS MPF_type VARCHAR(10) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS MPF_fund_type VARCHAR(10) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS product_type VARCHAR(20) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS product_class VARCHAR(20) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS CMBSInd VARCHAR(1) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS local_market_type VARCHAR(10) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS current_factor VARCHAR(20) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS last_amt_decimal_point VARCHAR(10) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS Multiple DOUBLE NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS stamp_duty_ind VARCHAR(1) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS HK_broker_type VARCHAR(1) NULL;
ALTER TABLE product ADD COLUMN IF NOT EXISTS US_broker_type VARCHAR(1) NULL;

-- UploadProductBankAccep (upload_table_name): the bank acceptances of the sheet.
CREATE TABLE IF NOT EXISTS product_bank_accep (
    product_code  VARCHAR(50)   NOT NULL,
    bank_code     VARCHAR(20)   NULL,
    maturity_date DATE          NULL,
    face_value    DECIMAL(20,2) NULL
);

-- UploadProductMove (upload_table_name): products moved between accounts.
CREATE TABLE IF NOT EXISTS product_move (
    move_date    DATE          NULL,
    product_code VARCHAR(50)   NOT NULL,
    from_acct_no VARCHAR(50)   NULL,
    to_acct_no   VARCHAR(50)   NULL,
    qty          DECIMAL(20,4) NULL
);

-- UploadProductTier: the HKEX index constituents (UPLOAD_PRODUCT_TIER) with the tier and type of their index
-- (product_tier_index_mapping, index_code = the constituent's ProductGroup).
CREATE TABLE IF NOT EXISTS upload_product_tier (
    upload_program VARCHAR(20) NOT NULL,
    product_code   VARCHAR(50) NOT NULL,
    country_code   VARCHAR(10) NULL,
    product_group  VARCHAR(40) NULL,
    tier           VARCHAR(20) NULL,
    index_type     VARCHAR(40) NULL
);
CREATE TABLE IF NOT EXISTS product_tier_index_mapping (
    index_code VARCHAR(40) NOT NULL PRIMARY KEY,
    tier       VARCHAR(20) NULL,
    index_type VARCHAR(40) NULL
);

-- UploadReferenceData: the IPO (ipo_master; ipo_code the next of seq_ipo_id), the quantities that may be
-- applied for, its fees and advisers; its product's id is the next of seq_product_id. system_feature:
-- FiniProductGetNominalCcy / FiniProductIpoGetNominalCcy = N takes the trading currency instead of the nominal one.
ALTER TABLE ipo_master ADD COLUMN IF NOT EXISTS issue_price_min DECIMAL(20,6) NULL;
ALTER TABLE ipo_master ADD COLUMN IF NOT EXISTS allot_price DECIMAL(20,6) NULL;
ALTER TABLE ipo_master ADD COLUMN IF NOT EXISTS issued_shares DECIMAL(20,0) NULL;
ALTER TABLE ipo_master ADD COLUMN IF NOT EXISTS start_time DATETIME NULL;
ALTER TABLE ipo_master ADD COLUMN IF NOT EXISTS close_time DATETIME NULL;
ALTER TABLE ipo_master ADD COLUMN IF NOT EXISTS allot_date DATE NULL;
ALTER TABLE ipo_master ADD COLUMN IF NOT EXISTS status VARCHAR(20) NULL;
ALTER TABLE ipo_master ADD COLUMN IF NOT EXISTS create_by VARCHAR(50) NULL;
CREATE TABLE IF NOT EXISTS product_ipo_qty (
    ipo_id VARCHAR(20)   NOT NULL,
    qty    INT           NOT NULL,
    amount DECIMAL(20,2) NULL
);
CREATE TABLE IF NOT EXISTS product_ipo_fee (
    ipo_id    VARCHAR(20)  NOT NULL,
    brokerage DECIMAL(12,8) NULL,
    sfc_levy  DECIMAL(12,8) NULL,
    hkex_levy DECIMAL(12,8) NULL,
    frc_levy  DECIMAL(12,8) NULL
);
CREATE TABLE IF NOT EXISTS product_ipo_adviser (
    ipo_id       VARCHAR(20)  NOT NULL,
    adviser_type VARCHAR(40)  NULL,
    adviser_name VARCHAR(200) NULL
);
CREATE TABLE IF NOT EXISTS system_feature (
    feature_code  VARCHAR(100) NOT NULL PRIMARY KEY,
    feature_value VARCHAR(200) NULL
);
CREATE SEQUENCE IF NOT EXISTS seq_product_id START WITH 1600000001;
CREATE SEQUENCE IF NOT EXISTS seq_ipo_id START WITH 16000001;

-- UploadIPOSubscription: the subscription's state (P pending, A authorised; I invalidated, in APPDNY).
ALTER TABLE APP ADD COLUMN IF NOT EXISTS status VARCHAR(1) NULL;
ALTER TABLE APPDNY ADD COLUMN IF NOT EXISTS status VARCHAR(1) NULL;

-- UploadIPOAllotment (upload_table_name): the shares allotted to each application.
CREATE TABLE IF NOT EXISTS ipo_allotment (
    ipo_id      VARCHAR(20) NOT NULL,
    app_no      VARCHAR(20) NOT NULL,
    client_code VARCHAR(50) NULL,
    allot_qty   BIGINT      NULL
);

-- UploadClient: ImportClientWSBI fills client, ImportCLIDATAWSBI upload_client2, ImportClientSCN_AutoGenID
-- upload_client_acc2. UploadBrokerTradeALVAVEX reads the client's account settings.
ALTER TABLE client ADD COLUMN IF NOT EXISTS Main_Acct_Ind VARCHAR(1) NULL;
ALTER TABLE client ADD COLUMN IF NOT EXISTS broker_type VARCHAR(10) NULL;
ALTER TABLE client ADD COLUMN IF NOT EXISTS account_class VARCHAR(1) NULL;
ALTER TABLE client ADD COLUMN IF NOT EXISTS account_cat_code VARCHAR(1) NULL;
ALTER TABLE client ADD COLUMN IF NOT EXISTS SPSA_Ind VARCHAR(1) NULL;
ALTER TABLE client ADD COLUMN IF NOT EXISTS account_status VARCHAR(1) NULL;
CREATE TABLE IF NOT EXISTS upload_client2 (
    client_code VARCHAR(50)  NOT NULL,
    client_name VARCHAR(200) NULL,
    id_type     VARCHAR(10)  NULL,
    id_no       VARCHAR(50)  NULL,
    address     VARCHAR(500) NULL
);
CREATE TABLE IF NOT EXISTS upload_client_acc2 (
    client_code VARCHAR(50) NOT NULL,
    acct_no     VARCHAR(50) NULL,
    acct_type   VARCHAR(10) NULL
);

-- UploadHKEXDCTextField: the procedure reads the list itself, the file named by the provider string's Data Source
-- (p_url; no header line), storing each line in trader_ref_hkex (trader_id, the first field; other_fields, the
-- rest of the line as given), and records the request.
CREATE TABLE IF NOT EXISTS trader_ref_hkex (
    trader_id    VARCHAR(50)   NOT NULL PRIMARY KEY,
    other_fields VARCHAR(1000) NULL
);
CREATE TABLE IF NOT EXISTS trader_ref_hkex_upload (
    file_name   VARCHAR(500)  NULL,
    url         VARCHAR(1000) NULL,
    spec_biname VARCHAR(50)   NULL,
    upload_time DATETIME      NULL
);
DELIMITER //
CREATE OR REPLACE PROCEDURE proc_Sub_Update_TraderRef_HKEX(IN p_filename VARCHAR(500), IN p_url VARCHAR(1000), IN p_spec_BIname VARCHAR(50))
BEGIN
    DECLARE l_rest LONGTEXT DEFAULT REPLACE(CONVERT(LOAD_FILE(SUBSTRING_INDEX(SUBSTRING_INDEX(p_url, 'Data Source=', -1), ';', 1)) USING utf8mb4), '\r', '');
    DECLARE l_line TEXT;
    WHILE l_rest <> '' DO
        SET l_line = SUBSTRING_INDEX(l_rest, '\n', 1);
        SET l_rest = SUBSTRING(l_rest, CHAR_LENGTH(l_line) + 2);
        IF TRIM(l_line) <> '' THEN
            REPLACE INTO trader_ref_hkex (trader_id, other_fields)
                VALUES (SUBSTRING_INDEX(l_line, ',', 1), NULLIF(SUBSTRING(l_line, CHAR_LENGTH(SUBSTRING_INDEX(l_line, ',', 1)) + 2), ''));
        END IF;
    END WHILE;
    INSERT INTO trader_ref_hkex_upload (file_name, url, spec_biname, upload_time) VALUES (p_filename, p_url, p_spec_BIname, NOW());
END //
DELIMITER ;

-- UploadSpMarketTrade: the sheet's trades, into both tables.
CREATE TABLE IF NOT EXISTS SP_MARKET_TRADE (
    trade_no     VARCHAR(50)   NOT NULL,
    trade_date   DATE          NULL,
    acc_no       VARCHAR(20)   NULL,
    product_code VARCHAR(50)   NULL,
    buy_sell     VARCHAR(1)    NULL,
    qty          DECIMAL(20,4) NULL,
    price        DECIMAL(20,6) NULL
);
CREATE TABLE IF NOT EXISTS DRANONO_SP_MARKET_TRADE LIKE SP_MARKET_TRADE;

-- UploadUSCorpAction8SEC: every field the job writes; US holidays move the payment date.
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS Seq VARCHAR(20) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS act_mkt_symbol VARCHAR(50) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS CA_SOLUTION VARCHAR(200) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS CrossRefSymbol VARCHAR(50) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS IssueNameFrom VARCHAR(500) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS CrossRefSymbol2 VARCHAR(50) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS IssueNameTo VARCHAR(500) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS tax_rate DECIMAL(9,4) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS tax_rate_type VARCHAR(20) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS additional_ratio VARCHAR(50) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS additional_ratio_type VARCHAR(20) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS action_info VARCHAR(500) NULL;
ALTER TABLE ref_us_corp_action_labor ADD COLUMN IF NOT EXISTS Create_time DATETIME NULL;
CREATE TABLE IF NOT EXISTS ref_holiday (
    Marketcode   VARCHAR(10) NOT NULL,
    holiday_date DATE        NOT NULL,
    PRIMARY KEY (Marketcode, holiday_date)
);

-- UploadBOCEddaMatching: the fixed-width file's rows (upload_table_name); MariaDB has no packages, so procedure
-- P of package PKG_FO_DDA_MATCH is PKG_FO_DDA_MATCH_P (FormulaCalcCommon). P_CBBC_RESULT_CB gives the rows not
-- processed yet, P_PROCESS_LH_UPLOAD marks them processed. seq_report numbers the runs (ReportService.get_seq).
CREATE TABLE IF NOT EXISTS upload_cbbc_result_cb (
    edda_ref     VARCHAR(20) NOT NULL,
    client_code  VARCHAR(10) NULL,
    bank_acct_no VARCHAR(20) NULL,
    status       VARCHAR(2)  NULL,
    processed    VARCHAR(1)  NULL
);
CREATE OR REPLACE PROCEDURE PKG_FO_DDA_MATCH_P_CBBC_RESULT_CB(IN upload_table VARCHAR(100), IN out_format VARCHAR(10),
    IN field_order VARCHAR(10), IN data_type VARCHAR(10), IN pad_char INT, IN pad_length VARCHAR(10),
    IN upload_source VARCHAR(20), IN report_type VARCHAR(20))
    SELECT edda_ref, client_code, bank_acct_no, status FROM upload_cbbc_result_cb WHERE processed IS NULL;
CREATE OR REPLACE PROCEDURE PKG_FO_DDA_MATCH_P_PROCESS_LH_UPLOAD()
    UPDATE upload_cbbc_result_cb SET processed = 'Y' WHERE processed IS NULL;
CREATE SEQUENCE IF NOT EXISTS seq_report;

-- UploadBrokerTradeALVAVEX: the file's trades (one row a line), numbered by SEQ_BROKER_TRADE_ALVAVEX.
CREATE TABLE IF NOT EXISTS Broker_Trade_ALVAVEX (
    seq              VARCHAR(20)   NOT NULL,
    product_code     VARCHAR(50)   NULL,
    price            DECIMAL(20,4) NULL,
    trade_date       VARCHAR(8)    NULL,
    tran_type        VARCHAR(1)    NULL,
    qty              DECIMAL(20,4) NULL,
    principal_amt    DECIMAL(20,2) NULL,
    stamp_duty_ind   VARCHAR(1)    NULL,
    specfic_cls      VARCHAR(10)   NULL,
    accroud_int      DECIMAL(20,2) NULL,
    settle_date      VARCHAR(8)    NULL,
    settle_prefix_id VARCHAR(10)   NULL,
    group_code       VARCHAR(10)   NULL,
    client_type      VARCHAR(10)   NULL,
    broker_no        VARCHAR(10)   NULL,
    account_type     VARCHAR(10)   NULL,
    HKCCISS_CRF      VARCHAR(20)   NULL,
    MPF_fund_type    VARCHAR(10)   NULL,
    remarks          VARCHAR(200)  NULL,
    status           VARCHAR(1)    NULL,
    CCASS_instt_ID   VARCHAR(10)   NULL,
    B_client_code    VARCHAR(50)   NULL,
    createby         VARCHAR(50)   NULL,
    createtime       DATETIME      NULL,
    file_date        VARCHAR(8)    NULL,
    Matched          VARCHAR(1)    NULL,
    upload_filename  VARCHAR(200)  NULL,
    QtyOutReversal   DECIMAL(20,4) NULL,
    QtyOut           DECIMAL(20,4) NULL,
    send_status      VARCHAR(1)    NULL,
    ref_trade_date   VARCHAR(8)    NULL,
    ref_Settle_date  VARCHAR(8)    NULL,
    upload_seq       VARCHAR(20)   NULL
);
CREATE SEQUENCE IF NOT EXISTS SEQ_BROKER_TRADE_ALVAVEX;
CREATE OR REPLACE VIEW Product_v AS
    SELECT product_code AS Product_code, stockConnectInd, ccy AS currency_code, MPF_type, MPF_fund_type, product_type,
           product_class, CMBSInd, local_market_type, current_factor, last_amt_decimal_point, Multiple
      FROM product;
-- The accrued interest of a trade: the trades here are shares (no coupon terms are kept), so none.
CREATE OR REPLACE FUNCTION calcAccruedInterest(p_settle_date DATE, p_product_code VARCHAR(50), p_ccy VARCHAR(10),
    p_qty DECIMAL(20,4), p_amt DECIMAL(20,2), p_MPF_type VARCHAR(10), p_MPF_fund_type VARCHAR(10), p_product_type VARCHAR(20),
    p_product_class VARCHAR(20), p_CMBSInd VARCHAR(1), p_local_market_type VARCHAR(10), p_current_factor VARCHAR(20),
    p_last_amt_decimal_point VARCHAR(10), p_Multiple DOUBLE) RETURNS DECIMAL(20,2) DETERMINISTIC
    RETURN 0;
