-- TK_CLAIM_ASSESSMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegisterPivotGrid.aspx.cs, ClaimPaymentProcessingEvaluation.aspx.cs, ClaimProcessingReport.aspx.cs, ClaimProcessingSheetTTD.aspx.cs and 29 more
create table tk_claim_assessment_t (
    org_id                     numeric,
    branch_id                  numeric,
    application_id             varchar,
    additional_payment         varchar,
    assessment_amount          numeric,
    assessment_date            timestamp(0),
    assessment_id              numeric,
    assessment_status          varchar,
    benefit_code               numeric,
    cancel_by                  varchar,
    cancel_date                timestamp(0),
    claim_cancellation_reason  numeric,
    claim_no                   varchar,
    claim_year                 varchar,
    excess_amount              numeric,
    file_name                  varchar,
    installment_type           varchar,
    notes                      varchar,
    paycon_no                  varchar,
    quota_share_amount         numeric,
    retention_claim_amount     numeric,
    sub_product_code           numeric,
    created_by                 varchar,
    creation_date              timestamp(0)
);
