-- GLAS_DOC_AGENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CheckList.aspx.cs, ClaimRegisterRe.aspx.cs, ClaimRegisterFinance.aspx.cs, CommissionReport.aspx.cs and 13 more
-- Placed here from unqualified use in joins (table not certain): COMMISSION_AMOUNT
create table glas_doc_agent_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    agency_type        varchar,
    agent_code         varchar,
    channel_id         numeric,
    commision_type     varchar,
    commission_amount  numeric,
    commission_rate    numeric,
    designation_id     numeric,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    model_id           numeric,
    partner_id         numeric,
    product_code       varchar,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
