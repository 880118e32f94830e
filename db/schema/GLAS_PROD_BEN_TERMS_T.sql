-- GLAS_PROD_BEN_TERMS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs
create table glas_prod_ben_terms_t (
    org_id            numeric,
    main_product_code numeric,  -- bound through DB.GetWhereFromParam (GetProductMemberShipTerms, GetProductPaymentTerms)
    benefit_code      numeric,
    payment_term      varchar,
    policy_term       numeric,
    sub_product_code  numeric
);
