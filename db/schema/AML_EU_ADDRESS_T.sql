-- AML_EU_ADDRESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EUListService.cs
create table aml_eu_address_t (
    addressid           numeric,
    asatlistingtime     varchar,
    city                varchar,
    countrydescription  varchar,
    countryiso2code     varchar,
    header_id           numeric,
    numbertitle         varchar,
    place               varchar,
    pobox               varchar,
    publicationdate     timestamp(0),
    publicationurl      varchar,
    region              varchar,
    regulationlanguage  varchar,
    regulationtype      varchar,
    remarks             varchar,
    street              varchar,
    zipcode             varchar
);
