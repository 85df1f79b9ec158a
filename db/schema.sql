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
-- The OBMENO lite client (002_obmeno, 004_obmeno). Its own tables; the market and product tables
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
