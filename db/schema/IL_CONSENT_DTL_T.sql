-- IL_CONSENT_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DigitalConsentService.cs
create table il_consent_dtl_t (
    org_id      numeric,
    detail_id   numeric,
    header_rec_id  numeric,
    checklist_id  numeric,
    checklist_status  numeric,
    client_ip_address  varchar,
    created_by  varchar,
    creation_date  timestamp(0)
);
