-- GLAS_M_APP_MODAL_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, DBServiceChildMobileModelSetup.cs, MobileApplicationService.cs
create table glas_m_app_modal_hd_t (
    org_id        numeric,
    active_tag    varchar,
    container_id  varchar,
    main_heading  varchar,
    created_by    varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
