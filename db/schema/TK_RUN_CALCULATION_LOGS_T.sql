-- TK_RUN_CALCULATION_LOGS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, InsuredCalculationService.CalculationProcess.cs
create table tk_run_calculation_logs_t (
    org_id              numeric,
    branch_id           numeric,
    application_id      varchar,
    document_no         varchar,
    document_type       varchar,
    document_year       varchar,
    endorsement_no      varchar,
    issue_count         varchar,
    process_end_date    timestamp(0),
    process_id          numeric,
    process_start_date  timestamp(0),
    product_code        varchar,
    record_type         varchar,
    status_message      varchar,
    sub_product_code    numeric,
    takaful_type        varchar,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
