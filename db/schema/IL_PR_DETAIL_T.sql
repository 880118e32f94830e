-- IL_PR_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, ADNTPSS.aspx.cs, ApplicationFormVELMEBEX.aspx.cs, BulkGBAPSS.aspx.cs and 16 more
-- Placed here from unqualified use in joins (table not certain): BOTH
create table il_pr_detail_t (
    org_id                 numeric,
    branch_id              numeric,
    application_id         varchar,
    advance_amount         numeric,
    advance_amount_adhoc   numeric,
    "both"                 varchar,
    document_no            varchar,
    document_type          varchar,
    due_date               timestamp(0),
    endorsement_no         varchar,
    gdh_doc_reference_no   varchar,
    gdh_doc_ref_no_key     varchar,
    gdh_gross_premium      numeric,
    issue_count            varchar,
    master_ref_no          varchar,
    pr_month               varchar,
    pr_year                varchar,
    receipt_no             numeric,
    received_amount        numeric,
    received_amount_adhoc  numeric,
    s_no                   numeric
);
