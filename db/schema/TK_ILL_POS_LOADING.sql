-- TK_ILL_POS_LOADING: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, IllustrationService.ContributionAndLoadings.cs, IllustrationService.BeneficiaryAndOccupation.cs, DocHeaderUtilityILAS.CurrentRecordUpdate.cs and 1 more
create table tk_ill_pos_loading (
    org_id                      numeric,
    branch_id                   numeric,
    application_id              varchar,
    benefit_code                numeric,
    document_no                 varchar,
    document_year               varchar,
    issue_count                 varchar,
    loading_code                varchar,
    loading_contribution        numeric,
    loading_contribution_modal  numeric,
    loading_net_contribution    numeric,
    loading_net_rate            numeric,
    loading_type                varchar,
    loading_value               numeric,
    main_product_code           numeric,
    net_contribution_modal      numeric,
    sub_product_code            numeric,
    created_by                  varchar,
    creation_date               timestamp(0)
);
