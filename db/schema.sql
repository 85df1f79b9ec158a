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
