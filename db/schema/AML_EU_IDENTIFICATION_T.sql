-- AML_EU_IDENTIFICATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EUListService.cs
create table aml_eu_identification_t (
    countrydescription             varchar,
    countryiso2code                varchar,
    diplomatic                     varchar,
    header_id                      numeric,
    identificationid               numeric,
    identificationtypecode         varchar,
    identificationtypedescription  varchar,
    issuedate                      timestamp(0),
    issuedby                       varchar,
    i_number                       varchar,
    knownexpired                   varchar,
    knownfalse                     varchar,
    latinnumber                    varchar,
    nameondocument                 varchar,
    numbertitle                    varchar,
    publicationdate                timestamp(0),
    publicationurl                 varchar,
    region                         varchar,
    regulationlanguage             varchar,
    regulationtype                 varchar,
    remarks                        varchar,
    reportedlost                   varchar,
    revokedbyissuer                varchar,
    validfrom                      varchar,
    validto                        varchar
);
