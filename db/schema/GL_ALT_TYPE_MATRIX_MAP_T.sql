-- GL_ALT_TYPE_MATRIX_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildAlterationTypesMatrixMapping.cs, AccountingMatrixService.cs
create table gl_alt_type_matrix_map_t (
    org_id           numeric,
    application_id   varchar,
    alteration_type  varchar,
    execution_order  varchar,
    matrix_id        varchar,
    takaful_type     varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
