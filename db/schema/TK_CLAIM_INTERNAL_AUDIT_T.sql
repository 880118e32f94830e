-- TK_CLAIM_INTERNAL_AUDIT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegisterRe.aspx.cs, ClaimProcessingService.Posting.cs, ClaimProcessingService.cs
create table tk_claim_internal_audit_t (
    org_id                 numeric,
    branch_id              numeric,
    application_id         varchar,
    assessment_id          numeric,
    audit_attachment_file  varchar,
    audit_id               varchar,
    benefit_code           numeric,
    claim_no               varchar,
    claim_year             varchar,
    decision_date          timestamp(0),
    decision_status        varchar,
    remarks                varchar,
    submission_date        timestamp(0),
    sub_product_code       numeric
);
