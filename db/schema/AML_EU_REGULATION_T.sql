-- AML_EU_REGULATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EUListService.cs
create table aml_eu_regulation_t (
    entryintoforcedate  timestamp(0),
    header_id           numeric,
    numbertitle         varchar,
    organisationtype    varchar,
    programme           varchar,
    publicationdate     timestamp(0),
    publicationurl      varchar,
    regulationid        numeric,
    regulationtype      varchar
);
