-- GOAL_SEEK_CALCULATOR_P(P_ORG_ID, P_BRANCH_ID, P_MAIN_PRODUCT_CODE, P_SUB_PRODUCT_CODE,
-- P_ISSUE_COUNT, P_DOCUMENT_NO, P_DOCUMENT_YEAR, P_APPLICATION_ID, P_TARGET_CASH_VALUE,
-- P_STARTING_VALUE): the reverse calculation of an illustration: the basic contribution whose
-- projected cash value at the end of the term (scenario 2, the middle growth rate) reaches the
-- target.
-- Caller IllustrationService.RunReverseCalculationProcess (api Illustration, and the
-- underwriting entry), with every value as text; the target is the product's year-wise target
-- cash value (rate type 8) and the starting value '0'. Afterwards ValidateReverseCalculation
-- requires the last month's CASH_VALUE2 of TK_ILLUSTRATIONDTL_MONTHLY_T to be at least the
-- target and a GOAL_SEEK_LOG_T row for the illustration.
-- The contribution is found by bisection over il_illustration_projection (the projection is
-- monotonic in the contribution), starting from P_STARTING_VALUE; the modal contribution is
-- rounded up to a whole unit. The illustration header (TK_ILLUSTRATIONHD_POS) gets the new
-- BASIC_CONTRIBUTION (annual), BASIC_CONTRIBUTION_MODAL and TOTAL_CONTRIBUTION_MODAL (riders and
-- loadings kept), its basic benefit row of TK_ILL_POS_RIDERS the new CONTRIBUTION and
-- MODE_CONTRIBUTION (as the code's UpdateBasicBenefit does), the yearly and monthly details are
-- generated again (GENERATE_IL_DETAIL_POS_P, GENERATE_IL_DETAIL_MONTHLY_P, illustration 1), and
-- GOAL_SEEK_LOG_T gets one row for the illustration (its earlier one replaced) with the target,
-- the starting value, the contribution found and the number of trials where those columns exist.
-- A target that no contribution reaches stops with 'Reverse Calculation Failed'.
create or replace procedure public.goal_seek_calculator_p(
    p_org_id            numeric,
    p_branch_id         numeric,
    p_main_product_code varchar,
    p_sub_product_code  varchar,
    p_issue_count       varchar,
    p_document_no       varchar,
    p_document_year     varchar,
    p_application_id    varchar,
    p_target_cash_value numeric,
    p_starting_value    numeric)
language plpgsql
set search_path = public, pg_catalog
as $$
declare
    h        record;
    v_tops   numeric[];
    v_n      int;
    v_date   date;
    v_age    numeric;
    v_term   int;
    v_pterm  int;
    v_sa     numeric;
    v_target numeric := coalesce(p_target_cash_value, 0);
    lo       numeric := greatest(coalesce(p_starting_value, 0), 0);
    hi       numeric;
    mid      numeric;
    v_modal  numeric;
    v_annual numeric;
    v_old_modal numeric;
    v_tries  int := 0;
    v_basic  text;
    c        record;
begin
    select * into h from tk_illustrationhd_pos i
    where i.org_id::text = p_org_id::text and i.branch_id::text = p_branch_id::text
      and i.main_product_code::text = p_main_product_code::text and i.sub_product_code::text = p_sub_product_code::text
      and i.issue_count::text = p_issue_count::text and i.document_no::text = p_document_no::text
      and i.document_year::text = p_document_year::text and i.application_id::text = p_application_id::text;
    if not found then
        raise exception 'Illustration % / % not found', p_document_no, p_document_year;
    end if;

    select coalesce(array_agg(coalesce(f.amount, 0) order by yr.y), '{}') into v_tops
    from generate_series(1, coalesce(nullif(h.policy_term::text, '')::numeric::int, 0)) yr(y)
    left join (select x.fap_year::int as y, sum(nullif(x.fap_amount::text, '')::numeric) as amount
               from tk_ill_pos_fap x
               where x.org_id::text = p_org_id::text and x.branch_id::text = p_branch_id::text
                 and x.main_product_code::text = p_main_product_code::text and x.sub_product_code::text = p_sub_product_code::text
                 and x.issue_count::text = p_issue_count::text and x.document_no::text = p_document_no::text
                 and x.document_year::text = p_document_year::text and x.application_id::text = p_application_id::text
               group by x.fap_year) f on f.y::text = yr.y::text;

    v_n := case upper(coalesce(h.payment_mode::text, 'A')) when 'M' then 12 when 'Q' then 4 when 'H' then 2 else 1 end;
    v_date := coalesce(h.proposal_entry_date, h.creation_date, h.issue_date, localtimestamp)::date;
    v_age := nullif(h.age1::text, '')::numeric;
    v_term := nullif(h.policy_term::text, '')::numeric::int;
    v_pterm := nullif(h.payment_term::text, '')::numeric::int;
    v_sa := nullif(h.sum_covered_modal::text, '')::numeric;
    if coalesce(v_term, 0) <= 0 then
        raise exception 'Reverse Calculation Failed: the illustration has no policy term';
    end if;

    -- an upper bound that reaches the target
    hi := greatest(lo * 2, coalesce(nullif(h.basic_contribution::text, '')::numeric, 0), 1000);
    loop
        v_tries := v_tries + 1;
        exit when (select p.cash_value2 from il_illustration_projection(p_org_id, p_main_product_code, p_sub_product_code,
                       v_date, v_age, h.gender1::text, v_term, v_pterm, h.payment_mode::text, hi, v_sa, v_tops) p
                   order by p.policy_year desc, p.policy_month desc limit 1) >= v_target;
        if hi > 1e12 then
            raise exception 'Reverse Calculation Failed: the target cash value % can not be reached', v_target;
        end if;
        lo := hi;
        hi := hi * 2;
    end loop;

    -- bisection down to one unit of modal contribution
    while (hi - lo) / v_n > 1 and v_tries < 200 loop
        v_tries := v_tries + 1;
        mid := (lo + hi) / 2;
        if (select p.cash_value2 from il_illustration_projection(p_org_id, p_main_product_code, p_sub_product_code,
                v_date, v_age, h.gender1::text, v_term, v_pterm, h.payment_mode::text, mid, v_sa, v_tops) p
            order by p.policy_year desc, p.policy_month desc limit 1) >= v_target then
            hi := mid;
        else
            lo := mid;
        end if;
    end loop;
    -- the smallest whole modal contribution that reaches the target
    v_modal := ceil(hi / v_n);
    while v_modal > 1 and v_tries < 220 and
          (select p.cash_value2 from il_illustration_projection(p_org_id, p_main_product_code, p_sub_product_code,
               v_date, v_age, h.gender1::text, v_term, v_pterm, h.payment_mode::text, (v_modal - 1) * v_n, v_sa, v_tops) p
           order by p.policy_year desc, p.policy_month desc limit 1) >= v_target loop
        v_tries := v_tries + 1;
        v_modal := v_modal - 1;
    end loop;
    v_annual := v_modal * v_n;

    v_old_modal := coalesce(nullif(h.basic_contribution_modal::text, '')::numeric, 0);
    update tk_illustrationhd_pos i
       set basic_contribution = v_annual,
           basic_contribution_modal = v_modal,
           total_contribution_modal = coalesce(nullif(i.total_contribution_modal::text, '')::numeric, v_old_modal) - v_old_modal + v_modal,
           last_updated_by = 'GOAL_SEEK_CALCULATOR_P',
           last_update_date = localtimestamp(0)
     where i.org_id::text = p_org_id::text and i.branch_id::text = p_branch_id::text
       and i.main_product_code::text = p_main_product_code::text and i.sub_product_code::text = p_sub_product_code::text
       and i.issue_count::text = p_issue_count::text and i.document_no::text = p_document_no::text
       and i.document_year::text = p_document_year::text and i.application_id::text = p_application_id::text;

    select m.benefit_code::text into v_basic from glas_sub_prod_benefit_map_t m
    where m.org_id::text = p_org_id::text and m.main_product_code::text = p_main_product_code::text
      and m.sub_product_code::text = p_sub_product_code::text and m.mapping_type = 'B'
    limit 1;
    update tk_ill_pos_riders r
       set contribution = v_annual, mode_contribution = v_modal
     where r.org_id::text = p_org_id::text and r.branch_id::text = p_branch_id::text
       and r.main_product_code::text = p_main_product_code::text and r.sub_product_code::text = p_sub_product_code::text
       and r.issue_count::text = p_issue_count::text and r.document_no::text = p_document_no::text
       and r.document_year::text = p_document_year::text and r.application_id::text = p_application_id::text
       and r.benefit_code::text = v_basic::text;

    call generate_il_detail_pos_p(p_org_id, p_branch_id, p_main_product_code, p_sub_product_code,
                                  p_issue_count, p_document_no, p_document_year, p_application_id, 1);
    call generate_il_detail_monthly_p(p_org_id, p_branch_id, p_main_product_code, p_sub_product_code,
                                      p_issue_count, p_document_no, p_document_year, p_application_id, 1);

    -- the log row the caller checks
    delete from goal_seek_log_t x
    where x.org_id::text = p_org_id::text and x.branch_id::text = p_branch_id::text
      and x.main_product_code::text = p_main_product_code::text and x.sub_product_code::text = p_sub_product_code::text
      and x.issue_count::text = p_issue_count::text and x.document_no::text = p_document_no::text
      and x.document_year::text = p_document_year::text and x.application_id::text = p_application_id::text;
    insert into goal_seek_log_t (org_id, branch_id, main_product_code, sub_product_code, document_year,
                                 issue_count, application_id, document_no)
    values (nullif(h.org_id::text, '')::numeric, nullif(h.branch_id::text, '')::numeric, nullif(h.main_product_code::text, '')::numeric, nullif(h.sub_product_code::text, '')::numeric, nullif(h.document_year::text, '')::numeric,
            nullif(h.issue_count::text, '')::numeric, nullif(h.application_id::text, '')::numeric, h.document_no);
    for c in
        select v.col, v.val, ic.data_type from (values ('target_cash_value', v_target::text), ('starting_value', coalesce(p_starting_value, 0)::text),
                                         ('basic_contribution', v_annual::text), ('basic_contribution_modal', v_modal::text),
                                         ('iterations', v_tries::text), ('created_by', 'GOAL_SEEK_CALCULATOR_P'),
                                         ('creation_date', localtimestamp(0)::text)) v(col, val)
        join information_schema.columns ic
          on ic.table_schema = 'public' and ic.table_name = 'goal_seek_log_t' and ic.column_name::text = v.col::text
    loop
        execute format('update goal_seek_log_t x set %I = $1::%s where x.org_id::text = $2::text and x.branch_id::text = $3::text'
                       ' and x.main_product_code::text = $4 and x.sub_product_code::text = $5 and x.issue_count::text = $6'
                       ' and x.document_no::text = $7 and x.document_year::text = $8 and x.application_id::text = $9',
                       c.col, c.data_type)
        using c.val, p_org_id, p_branch_id, p_main_product_code, p_sub_product_code, p_issue_count,
              p_document_no, p_document_year, p_application_id;
    end loop;
end
$$;
