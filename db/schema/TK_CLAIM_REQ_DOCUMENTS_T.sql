-- TK_CLAIM_REQ_DOCUMENTS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingReport.aspx.cs, ClaimProcessingSheetTTD.aspx.cs, ClaimRegisterRe.aspx.cs, GroupLifeDisabilityClaimsExpForClient.aspx.cs and 12 more
create table tk_claim_req_documents_t (
    org_id            numeric,
    branch_id         numeric,
    application_id    varchar,
    attachment_code   numeric,
    attachment_desc   varchar,
    claim_no          varchar,
    claim_year        varchar,
    receive_date      timestamp(0),
    status            varchar,
    sub_product_code  numeric,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0),
    remarks           varchar
);
