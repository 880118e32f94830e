-- IL_NON_FINANCIAL_CHANGES_LOGS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ILNonFinancialLoggerService.cs
create table il_non_financial_changes_logs (
    org_id              numeric,
    change_description  varchar,
    doc_reference_key   varchar,
    log_id              numeric,
    new_value           varchar,
    old_value           varchar,
    sub_activity        varchar,
    target_document_no  varchar,
    target_table        varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
