-- AML_EU_ALIAS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EUListService.cs, ListSelectService.cs, WebCrawlerTestService.cs
create table aml_eu_alias_t (
    aliasid             numeric,
    a_function          varchar,
    a_strong            varchar,
    firstname           varchar,
    gender              varchar,
    header_id           numeric,
    lastname            varchar,
    middlename          varchar,
    namelanguage        varchar,
    numbertitle         varchar,
    publicationdate     timestamp(0),
    publicationurl      varchar,
    regulationlanguage  varchar,
    regulationtype      varchar,
    remarks             varchar,
    title               varchar,
    wholename           varchar
);
