-- GLAS_SERVICE_PROVIDER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CaseAppointmentLetter.aspx.cs, ClaimManagementSheet.aspx.cs, ClaimPaymentProcessingEvaluation.aspx.cs, ClaimsInvestigationRegisterRe.aspx.cs and 23 more
create table glas_service_provider_t (
    org_id      numeric,
    active      varchar,
    address     varchar,
    blacklist   varchar,
    phone       varchar,
    sp_code     numeric,
    sp_desc     varchar,
    sp_type     varchar,
    "limit"     numeric,
    created_by  varchar,
    creation_date  timestamp(0),
    sp_reference_no  varchar,
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
