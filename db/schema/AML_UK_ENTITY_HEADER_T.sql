-- AML_UK_ENTITY_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: EntityDetails_UK_Service.cs, ListSelectService.cs, UKListService.cs, WebCrawlerTestService.cs
create table aml_uk_entity_header_t (
    address_1              varchar,
    address_2              varchar,
    address_3              varchar,
    address_4              varchar,
    address_5              varchar,
    address_6              varchar,
    alias_quality          varchar,
    alias_type             varchar,
    dob                    timestamp(0),
    group_id               numeric,
    group_type             varchar,
    name_1                 varchar,
    name_2                 varchar,
    name_3                 varchar,
    name_4                 varchar,
    name_5                 varchar,
    name_6                 varchar,
    name_non_latin_script  varchar,
    title                  numeric
);
