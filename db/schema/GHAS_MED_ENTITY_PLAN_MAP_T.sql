-- GHAS_MED_ENTITY_PLAN_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: FenleRex.WelneLix.Services.DBServiceChildGHMedEntity.cs
create table ghas_med_entity_plan_map_t (
    medical_entity_category  varchar,
    plan_code                numeric,
    org_id                   numeric,
    branch_id                numeric,
    product_code             varchar,
    sub_product_code         numeric,
    takaful_type             varchar,
    document_type            varchar,
    record_type              varchar,
    document_year            varchar,
    issue_count              varchar,
    endorsement_no           varchar,
    application_id           varchar,
    document_no              varchar,
    created_by               varchar,
    creation_date            timestamp(0),
    last_updated_by          varchar,
    last_update_date         timestamp(0)
);
