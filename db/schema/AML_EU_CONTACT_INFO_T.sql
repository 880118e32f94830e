-- AML_EU_CONTACT_INFO_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_EUController.cs, EUListService.cs, EntityDetails_EU_Service.cs
create table aml_eu_contact_info_t (
    addressid   numeric,
    header_id   numeric,
    key         varchar,
    value       varchar
);
