-- AML_EU_DATE_OF_BIRTH_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EUListService.cs
create table aml_eu_date_of_birth_t (
    birthdate           timestamp(0),
    calendartype        varchar,
    circa               varchar,
    city                varchar,
    countrydescription  varchar,
    countryiso2code     varchar,
    dateofbirthid       numeric,
    dayofmonth          varchar,
    header_id           numeric,
    monthofyear         varchar,
    numbertitle         varchar,
    place               varchar,
    publicationdate     timestamp(0),
    publicationurl      varchar,
    region              varchar,
    regulationlanguage  varchar,
    regulationtype      varchar,
    remarks             varchar,
    year                numeric,
    yearrangefrom       varchar,
    yearrangeto         varchar,
    zipcode             varchar
);
