-- TK_INVEST_REIMBURSEMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CaseAppointmentLetter.aspx.cs, ClaimsInvestigationRegisterRe.aspx.cs, InvestigationSettlementLetter.aspx.cs, PamentAuthorizationMemoInviRe.aspx.cs and 5 more
create table tk_invest_reimbursement_t (
    org_id                   numeric,
    branch_id                numeric,
    application_id           varchar,
    advice_reference_no      varchar,
    approve_amount           numeric,
    assessment_id            numeric,
    benefit_code             numeric,
    claim_amount             numeric,
    claim_no                 varchar,
    claim_year               varchar,
    investigator_code        varchar,
    payee_name               varchar,
    post_by                  varchar,
    post_date                timestamp(0),
    post_tag                 varchar,
    remarks                  varchar,
    reverse_by               varchar,
    reverse_date             timestamp(0),
    reverse_tag              varchar,
    rev_advice_reference_no  varchar,
    serial_code              numeric,
    settlement_id            numeric,
    status                   varchar,
    sub_product_code         numeric
);
