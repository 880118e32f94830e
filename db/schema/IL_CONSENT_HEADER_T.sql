-- IL_CONSENT_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, DigitalConsentService.cs, ILDigitalConsultFormService.cs
create table il_consent_header_t (
    org_id                  numeric,
    header_rec_id           numeric,
    illustration_ref_key    varchar,
    proposal_master_ref_no  varchar,
    url_auth_code           varchar,
    url_status              varchar,
    url_timer               varchar,
    created_by              varchar,
    creation_date           timestamp(0),
    last_updated_by         varchar,
    last_update_date        timestamp(0)
);
