-- CLIENT_DIRECTOR_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: IL_PeriodicScreeningReport.aspx.cs, UnitReportService.cs, AMLInquiryService.cs, ClientSetupService.cs
create table client_director_setup_t (
    org_id               numeric,
    active               varchar,
    address              varchar,
    aml_screening        varchar,
    city_code            numeric,
    client_code          numeric,
    cnic_expiry_date     timestamp(0),
    cnic_issue_date      timestamp(0),
    country_code         varchar,
    designation_code     varchar,
    director_age         numeric,
    director_cnic        numeric,
    director_dob         timestamp(0),
    director_id          varchar,
    director_name        varchar,
    father_husband_name  varchar,
    file_path            varchar,
    gender               varchar,
    state_code           numeric
);
