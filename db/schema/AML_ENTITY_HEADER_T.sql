-- AML_ENTITY_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ListSelectService.cs, UNListService.cs, WebCrawlerTestService.cs
create table aml_entity_header_t (
    comments1             varchar,
    entity_type_id        numeric,
    first_name            varchar,
    fourth_name           varchar,
    gender                varchar,
    header_id             numeric,
    listed_on             timestamp(0),
    list_type             varchar,
    name_original_script  varchar,
    reference_number      varchar,
    second_name           varchar,
    sort_key              varchar,
    sort_key_last_mod     varchar,
    submitted_by          varchar,
    third_name            varchar,
    un_list_type          varchar,
    versionnum            varchar,
    created_by            varchar,
    creation_date         timestamp(0)
);
