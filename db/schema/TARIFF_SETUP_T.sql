-- TARIFF_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CaseAppointmentLetter.aspx.cs, DocSupport.rdlc.aspx.cs, DoctorSupport.aspx.cs, InvestigationSettlementLetter.aspx.cs and 9 more
create table tariff_setup_t (
    org_id                numeric,
    active                varchar,
    contact_person        varchar,
    contact_person_title  varchar,
    designation           varchar,
    sp_code               numeric,
    tariff_code           numeric,
    tariff_name           varchar,
    title                 varchar,
    short_name            varchar,
    address               varchar,
    telephone             varchar,
    email                 varchar,
    remarks               varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
