-- AML_EU_CITIZENSHIP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EUListService.cs
create table aml_eu_citizenship_t (
    citizenshipid       numeric,
    countrydescription  varchar,
    countryiso2code     varchar,
    header_id           numeric,
    numbertitle         varchar,
    publicationdate     timestamp(0),
    publicationurl      varchar,
    region              varchar,
    regulationlanguage  varchar,
    regulationtype      varchar,
    remarks             varchar
);
