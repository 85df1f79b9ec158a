-- Settings rows. Loaded by scripts/db-start after db/schema.sql. Later work appends.

INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name, file_name, column_seperator, header_line)
VALUES ('ExportReleaseHoldFund', 'DOWNLOAD', 'Export Release Hold Fund', 'ExportReleaseHoldFund', 'ReleaseHoldFund.csv', ',', 'Y');

INSERT INTO Params_UploadExportFile (interface_id, type, DISPLAY_NAME, Name) VALUES
    ('ExportProductMatchingDetail', 'DOWNLOAD', 'Export Product Matching Detail', 'ExportProductMatchingDetail'),
    ('ExportBankSecuritiesFundAction', 'DOWNLOAD', 'Export Bank Securities Fund Action', 'ExportBankSecuritiesFundAction'),
    ('ExportClientDetail', 'DOWNLOAD', 'Export Client Detail', 'ExportClientDetail'),
    ('ExcelExportAutoMatchedTrades', 'DOWNLOAD', 'Export Auto Matched Trades', 'ExcelExportAutoMatchedTrades'),
    ('UploadBondProduct', 'UPLOAD', 'UPLOAD GTS EXCEL RUN', 'UploadBondProduct');
