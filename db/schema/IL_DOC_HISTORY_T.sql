-- IL_DOC_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, ReportForWebFormChildLapseLetter.cs, PaidUpLetter.aspx.cs, PersistancyCalculationProcessService.cs and 14 more
create table il_doc_history_t (
    org_id               numeric,
    branch_id            numeric,
    application_id       varchar,
    decision_code        numeric,
    document_no          varchar,
    document_type        varchar,
    document_year        varchar,
    endorsement_no       varchar,
    history_description  varchar,
    hist_type            varchar,
    issue_count          varchar,
    main_product_code    numeric,
    record_type          varchar,
    serial_no            numeric,
    status_code          numeric,
    status_date          timestamp(0),
    sub_product_code     numeric,
    takaful_type         varchar,
    created_by           varchar,
    creation_date        timestamp(0)
);
