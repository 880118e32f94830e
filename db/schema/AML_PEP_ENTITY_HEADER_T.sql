-- AML_PEP_ENTITY_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_PEP_Service.cs, ListSelectService.cs, PEPListService.cs, WebCrawlerTestService.cs
-- Placed here from unqualified use in joins (table not certain): ADDRESSES, BIRTH_DATE, DATASET, FIRST_SEEN, IDENTIFIERS, LAST_SEEN, SANCTIONS, SCHEMA
create table aml_pep_entity_header_t (
    addresses    varchar,
    birth_date   varchar,
    dataset      varchar,
    first_seen   varchar,
    header_id    varchar,
    identifiers  varchar,
    last_seen    varchar,
    name         varchar,
    sanctions    varchar,
    schema       varchar
);
