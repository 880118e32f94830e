-- IL_DOC_SURPLUS_PROCESS_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, SurplusProcessService.cs
create table il_doc_surplus_process_dtl_t (
    org_id                numeric,
    doc_reference_key     varchar,
    doc_reference_no      varchar,
    pia_amount            numeric,
    process_id            numeric,
    ptf_amount            numeric,
    serial_no             numeric,
    surplus_amount        numeric,
    surplus_amount_total  numeric,
    surplus_ratio         numeric,
    created_by            varchar,
    creation_date         timestamp(0)
);
