-- TK_CLAIM_INVESTIGATOR_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CaseAppointmentLetter.aspx.cs, ClaimsInvestigationRegisterRe.aspx.cs, PamentAuthorizationMemoInviRe.aspx.cs, ClaimProcessingService.InvestigatorsAndPayments.cs and 5 more
create table tk_claim_investigator_t (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    appointment_date   timestamp(0),
    assessment_id      numeric,
    benefit_code       numeric,
    claim_no           varchar,
    claim_year         varchar,
    file_name          varchar,
    investigator_code  varchar,
    serial_code        numeric,
    submission_date    timestamp(0),
    submission_status  varchar,
    sub_product_code   numeric,
    created_by         varchar,
    creation_date      timestamp(0),
    last_updated_by    varchar,
    last_update_date   timestamp(0)
);
