-- IL_COMM_UNIT_PROCESS_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommissionUnitProcessService.cs
create table il_comm_unit_process_dtl_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    advice_no          varchar,
    advice_type        varchar,
    commission_amount  numeric,
    created_date       timestamp(0),
    detail_sr_no       numeric,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    fiscal_year        varchar,
    issue_count        varchar,
    modified_by        varchar,
    modified_date      timestamp(0),
    process_id         numeric,
    product_code       varchar,
    record_type        varchar,
    serial_no          numeric,
    sl_sr_no           numeric,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar
);
