-- TK_ILL_POS_FAP: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: IllustrationService.ContributionAndLoadings.cs, IllustrationService.cs, DocHeaderUtilityILAS.CurrentRecordUpdate.cs, IllustrationHeaderUtility.cs and 1 more
create table tk_ill_pos_fap (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_year      varchar,
    fap_amount         numeric,
    fap_year           numeric,
    issue_count        varchar,
    main_product_code  numeric,
    serial_no          numeric,
    sub_product_code   numeric,
    created_by         varchar,
    creation_date      timestamp(0)
);
