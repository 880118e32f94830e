-- TK_CLAIM_COMMITTE_DECISION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimProcessingReport.aspx.cs, ClaimProcessingSheetTTD.aspx.cs, ClaimRegisterRe.aspx.cs, ClaimProcessingService.Posting.cs and 4 more
create table tk_claim_committe_decision_t (
    org_id              numeric,
    branch_id           numeric,
    application_id      varchar,
    assessment_id       numeric,
    benefit_code        numeric,
    cd_attachment_file  varchar,
    claim_no            varchar,
    claim_year          varchar,
    c_decision_id       varchar,
    decision_date       timestamp(0),
    decision_status     varchar,
    decision_value      numeric,
    submission_date     timestamp(0),
    sub_product_code    numeric,
    created_by          varchar,
    creation_date       timestamp(0),
    last_updated_by     varchar,
    last_update_date    timestamp(0)
);
