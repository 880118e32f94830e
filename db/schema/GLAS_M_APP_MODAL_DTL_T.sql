-- GLAS_M_APP_MODAL_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, MobileApplicationService.cs
create table glas_m_app_modal_dtl_t (
    org_id         numeric,
    container_id   varchar,
    description    varchar,
    display_order  numeric,
    record_id      numeric,
    type           varchar
);
