-- GENERATE_IL_DETAIL_NEW_P(P_ORG_ID, P_BRANCH_ID, P_PRODUCT_CODE, P_SUB_PRODUCT_CODE,
-- P_TAKAFUL_TYPE, P_DOCUMENT_TYPE, P_DOCUMENT_NO, P_RECORD_TYPE, P_DOCUMENT_YEAR): the yearly
-- illustration of a unit-linked policy document itself, into IL_DOC_ILLUSTRATION_DTL_T.
-- Caller IllustrationService.GenerateIllustrationData (api/Illustration/GenerateDetail), with a
-- document's keys (P_PRODUCT_CODE is its MAIN_PRODUCT_CODE); it reads nothing back.
-- Every IL_DOC_HEADER_T document with those keys (each issue and endorsement) gets its rows
-- replaced by the yearly projection of its own values (il_illustration_projection, as
-- GENERATE_IL_DETAIL_POS_P does for an illustration): AGE1, GENDER1, POLICY_TERM, PAYMENT_TERM,
-- PAYMENT_MODE, BASIC_CONTRIBUTION (else BASIC_CONTRIBUTION_MODAL times the installments a
-- year), SUM_COVERED_MODAL, rates in force on ISSUE_DATE (else COMM_DATE), top-ups from
-- TK_ILL_DOC_FAP (FAP_YEAR, FAP_AMOUNT). ILLUSTRATION_ID is 1. The columns are those the code
-- copies between the illustration and the document: EFFECTIVE_AGE, POLICY_YEAR,
-- BASIC_CONTRIBUTION, INVESTED_CONTRIBUTION, ALLOCATION_PERCENTAGE, ALLOCATION_CONTRIBUTION,
-- MORTALITY_RATE1, SUM_ASSURED, SUM_ASSURED_AT_RISK and MORTALITY_CHARGES (scenario 2),
-- PTF_SURPLUS 0, WAQALA_CHARGES, CONTINGENCY_MARGIN 0, REINS_AMOUNT 0, ADMIN_CHARGES,
-- CASH_VALUE1-3.
create or replace procedure public.generate_il_detail_new_p(
    p_org_id           numeric,
    p_branch_id        numeric,
    p_product_code     varchar,
    p_sub_product_code varchar,
    p_takaful_type     varchar,
    p_document_type    varchar,
    p_document_no      varchar,
    p_record_type      varchar,
    p_document_year    varchar)
language plpgsql
set search_path = public, pg_catalog
as $$
declare
    h      record;
    v_tops numeric[];
    v_n    int;
    v_cnt  int := 0;
begin
    for h in
        select * from il_doc_header_t d
        where d.org_id::text = p_org_id::text and d.branch_id::text = p_branch_id::text
          and d.main_product_code::text = p_product_code::text and d.sub_product_code::text = p_sub_product_code::text
          and d.takaful_type::text = p_takaful_type::text and d.document_type::text = p_document_type::text
          and d.document_no::text = p_document_no::text and d.record_type::text = p_record_type::text
          and d.document_year::text = p_document_year::text
    loop
        v_cnt := v_cnt + 1;
        select coalesce(array_agg(coalesce(f.amount, 0) order by yr.y), '{}') into v_tops
        from generate_series(1, coalesce(nullif(h.policy_term::text, '')::numeric::int, 0)) yr(y)
        left join (select x.fap_year::int as y, sum(nullif(x.fap_amount::text, '')::numeric) as amount
                   from tk_ill_doc_fap x
                   where x.org_id::text = h.org_id::text and x.branch_id::text = h.branch_id::text
                     and x.main_product_code::text = h.main_product_code::text and x.sub_product_code::text = h.sub_product_code::text
                     and x.takaful_type::text = h.takaful_type::text and x.document_type::text = h.document_type::text
                     and x.document_no::text = h.document_no::text and x.record_type::text = h.record_type::text
                     and x.document_year::text = h.document_year::text and x.issue_count::text = h.issue_count::text
                     and x.endorsement_no::text = h.endorsement_no::text and x.application_id::text = h.application_id::text
                   group by x.fap_year) f on f.y::text = yr.y::text;
        v_n := case upper(coalesce(h.payment_mode::text, 'A')) when 'M' then 12 when 'Q' then 4 when 'H' then 2 else 1 end;

        delete from il_doc_illustration_dtl_t x
        where x.org_id::text = h.org_id::text and x.branch_id::text = h.branch_id::text
          and x.main_product_code::text = h.main_product_code::text and x.sub_product_code::text = h.sub_product_code::text
          and x.takaful_type::text = h.takaful_type::text and x.document_type::text = h.document_type::text
          and x.document_no::text = h.document_no::text and x.record_type::text = h.record_type::text
          and x.document_year::text = h.document_year::text and x.issue_count::text = h.issue_count::text
          and x.endorsement_no::text = h.endorsement_no::text and x.application_id::text = h.application_id::text;

        insert into il_doc_illustration_dtl_t
            (org_id, branch_id, main_product_code, sub_product_code, takaful_type, document_type, record_type,
             document_year, issue_count, endorsement_no, application_id, document_no,
             illustration_id, effective_age, policy_year, basic_contribution, invested_contribution,
             allocation_percentage, allocation_contribution, mortality_rate1, mortality_rate2, sum_assured,
             sum_assured_at_risk, mortality_charges, ptf_surplus, waqala_charges, contingency_margin,
             reins_amount, admin_charges, cash_value1, cash_value2, cash_value3, created_by, creation_date)
        with p as (
            select * from il_illustration_projection(
                nullif(h.org_id::text, '')::numeric, h.main_product_code::text, h.sub_product_code::text,
                coalesce(h.issue_date, h.comm_date, localtimestamp)::date,
                nullif(h.age1::text, '')::numeric, h.gender1::text, nullif(h.policy_term::text, '')::numeric::int,
                nullif(h.payment_term::text, '')::numeric::int, h.payment_mode::text,
                coalesce(nullif(nullif(h.basic_contribution::text, '')::numeric, 0),
                         nullif(h.basic_contribution_modal::text, '')::numeric * v_n),
                nullif(h.sum_covered_modal::text, '')::numeric, v_tops)),
        s as (
            select policy_year, sum(basic_contribution) basic_contribution, sum(invested_contribution) invested_contribution,
                   sum(allocation_contribution) allocation_contribution, sum(admin_charges) admin_charges,
                   sum(mortality_charges2) mc2
            from p group by policy_year)
        select nullif(h.org_id::text, '')::numeric, nullif(h.branch_id::text, '')::numeric, nullif(h.main_product_code::text, '')::numeric, nullif(h.sub_product_code::text, '')::numeric, h.takaful_type, h.document_type,
               h.record_type, nullif(h.document_year::text, '')::numeric, nullif(h.issue_count::text, '')::numeric, nullif(h.endorsement_no::text, '')::numeric, nullif(h.application_id::text, '')::numeric, h.document_no,
               1, e.effective_age, e.policy_year, s.basic_contribution, s.invested_contribution,
               e.allocation_percentage, s.allocation_contribution, e.mortality_rate1, null, e.sum_assured,
               e.sum_assured_at_risk2, s.mc2, 0, s.basic_contribution - s.allocation_contribution, 0,
               0, s.admin_charges, e.cash_value1, e.cash_value2, e.cash_value3,
               'GENERATE_IL_DETAIL_NEW_P', localtimestamp(0)
        from p e join s on s.policy_year = e.policy_year
        where e.policy_month = 12
        order by e.policy_year;
    end loop;
    if v_cnt = 0 then
        raise exception 'Document % / % not found', p_document_no, p_document_year;
    end if;
end
$$;
