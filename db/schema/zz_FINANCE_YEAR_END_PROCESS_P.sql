-- FINANCE_YEAR_END_PROCESS_P(p_org_id, p_fiscal_year): carries the closing balances of a fiscal
-- year into the opening balances (PERIOD_NO '0') of the next fiscal year (p_fiscal_year + 1).
-- Caller GLService.RunYearEndProcess (api/GLApp/{org}/{FiscalYear}/RunYearEndProcess), after it
-- has checked that every period of the year is closed; GLService.CloseFiscalYear later sets
-- YEAR_END_FLAG. The trial balance, ledger and sub-ledger reports read the next year's opening
-- balances from GL_BALANCES_HEADER_T, GL_BALANCES_DIMENSIONS_T and GL_BALANCES_SUBLEDGER_T with
-- period_no = '0'.
-- Closing balance of an account = its opening balance of the year (period '0' rows) + the lines
-- of the year's approved vouchers (GL_VOUCHER_HEADER_T.VOUCHER_STATUS 'A'), netted to a debit or
-- a credit.
-- Balance sheet accounts are carried as they are (per branch, cost center and account; the
-- dimension and sub-ledger tables keep their dimensions / sub-ledger codes).
-- Profit and loss accounts start the new year at zero: their net result goes, per branch and
-- cost center, to the retained earnings account. A P&L account is one whose COA_NATURE is a
-- report code (GENERAL_PARAMETER TYPE 'RPTCODE') labelled income / expense / revenue / profit /
-- loss, or is one of the codes I, E, R, X, PL. The retained earnings account is the first
-- detail account (COA_TYPE 'D') described as retained earnings / unappropriated profit /
-- accumulated profit; without one the process stops with a message.
-- The dimension balances are kept per organisation (the reports read them without a branch).
-- Running it again for the same year rebuilds the next year's opening rows.
create or replace procedure public.finance_year_end_process_p(p_org_id numeric, p_fiscal_year numeric)
language plpgsql
set search_path = public, pg_catalog
as $$
declare
    v_next text := (p_fiscal_year + 1)::text;
    v_year text := p_fiscal_year::text;
    v_re   text;
    v_tab  text;
begin
    -- the accounts whose balances close into retained earnings
    create temp table if not exists ye_pl_accounts (coa_code text) on commit drop;
    delete from ye_pl_accounts;
    insert into ye_pl_accounts
    select coa.coa_code::text from chart_of_account_gl_t coa
    where coa.org_id::text = p_org_id::text
      and (upper(coalesce(coa.coa_nature::text, '')) in ('I', 'E', 'R', 'X', 'PL', 'P&L')
           or exists (select 1 from general_parameter gp
                      where gp.type = 'RPTCODE' and gp.description::text = coa.coa_nature::text
                        and (gp.fullname ~* '(income|expense|revenue|profit|loss)'
                             or gp.description ~* '(income|expense|revenue|profit|loss)')));

    select coa.coa_code::text into v_re
    from chart_of_account_gl_t coa
    where coa.org_id::text = p_org_id::text and coalesce(coa.coa_type::text, 'D') = 'D'
      and coa.coa_desc ~* '(retained|unappropriated|accumulated profit)'
    order by coa.coa_code
    limit 1;
    if v_re is null and exists (select 1 from ye_pl_accounts) then
        raise exception 'Retained earnings account not found in the chart of accounts';
    end if;

    delete from gl_balances_header_t     where org_id::text = p_org_id::text and fiscal_year::text = v_next and period_no::text = '0';
    delete from gl_balances_dimensions_t where org_id::text = p_org_id::text and fiscal_year::text = v_next and period_no::text = '0';
    delete from gl_balances_subledger_t  where org_id::text = p_org_id::text and fiscal_year::text = v_next and period_no::text = '0';

    -- account balances per branch and cost center
    insert into gl_balances_header_t
        (org_id, branch_id, fiscal_year, period_no, cost_center_code, coa_code, debit_base_curr, credit_base_curr)
    select p_org_id, branch_id, p_fiscal_year + 1, '0', cost_center_code, coa_code, greatest(net, 0), greatest(-net, 0)
    from (
        select branch_id, cost_center_code,
               case when coa_code in (select coa_code from ye_pl_accounts) then v_re else coa_code end as coa_code,
               sum(dr - cr) as net
        from (
            select nullif(b.branch_id::text, '')::numeric branch_id, b.cost_center_code::text cost_center_code,
                   b.coa_code::text coa_code,
                   coalesce(nullif(b.debit_base_curr::text, '')::numeric, 0) dr,
                   coalesce(nullif(b.credit_base_curr::text, '')::numeric, 0) cr
            from gl_balances_header_t b
            where b.org_id::text = p_org_id::text and b.fiscal_year::text = v_year and b.period_no::text = '0'
            union all
            select nullif(d.branch_id::text, '')::numeric, d.cost_center_code::text, d.coa_code::text,
                   coalesce(nullif(d.debit_base_curr::text, '')::numeric, 0),
                   coalesce(nullif(d.credit_base_curr::text, '')::numeric, 0)
            from gl_voucher_header_t h
            join gl_voucher_detail_t d
              on d.org_id::text = h.org_id::text and d.branch_id::text = h.branch_id::text
             and d.voucher_type::text = h.voucher_type::text and d.fiscal_year::text = h.fiscal_year::text
             and d.voucher_no::text = h.voucher_no::text
            where h.org_id::text = p_org_id::text and h.fiscal_year::text = v_year and h.voucher_status = 'A'
        ) m
        group by 1, 2, 3
    ) c
    where net <> 0;

    -- the same per dimension (retained earnings without dimensions)
    if zz_has_column('gl_balances_dimensions_t', 'coa_code') and zz_has_column('gl_balances_dimensions_t', 'debit_base_curr')
       and zz_has_column('gl_balances_dimensions_t', 'credit_base_curr') then
        insert into gl_balances_dimensions_t
            (org_id, fiscal_year, period_no, cost_center_code, coa_code,
             bu, lob, location, employee, policy_no, channel, agent, claim_no, debit_base_curr, credit_base_curr)
        select p_org_id, p_fiscal_year + 1, '0', cost_center_code, coa_code,
               bu, lob, location, employee, policy_no, channel, agent, claim_no, greatest(net, 0), greatest(-net, 0)
        from (
            select cost_center_code, coa_code, bu, lob, location, employee, policy_no, channel, agent, claim_no,
                   sum(dr - cr) as net
            from (
                select m.cost_center_code,
                       case when pl then v_re else m.coa_code end as coa_code,
                       case when pl then null else m.bu end as bu,
                       case when pl then null else m.lob end as lob,
                       case when pl then null else m.location end as location,
                       case when pl then null else m.employee end as employee,
                       case when pl then null else m.policy_no end as policy_no,
                       case when pl then null else m.channel end as channel,
                       case when pl then null else m.agent end as agent,
                       case when pl then null else m.claim_no end as claim_no,
                       m.dr, m.cr
                from (
                    select b.cost_center_code::text cost_center_code, b.coa_code::text coa_code, b.bu::text bu,
                           b.lob::text lob, b.location::text location, b.employee::text employee,
                           b.policy_no::text policy_no, b.channel::text channel, b.agent::text agent,
                           b.claim_no::text claim_no,
                           coalesce(nullif(b.debit_base_curr::text, '')::numeric, 0) dr,
                           coalesce(nullif(b.credit_base_curr::text, '')::numeric, 0) cr,
                           b.coa_code::text in (select coa_code from ye_pl_accounts) pl
                    from gl_balances_dimensions_t b
                    where b.org_id::text = p_org_id::text and b.fiscal_year::text = v_year and b.period_no::text = '0'
                    union all
                    select d.cost_center_code::text, d.coa_code::text, d.bu::text, d.lob::text,
                           d.location::text, d.employee::text, d.policy_no::text,
                           d.channel::text, d.agent::text, d.claim_no::text,
                           coalesce(nullif(d.debit_base_curr::text, '')::numeric, 0),
                           coalesce(nullif(d.credit_base_curr::text, '')::numeric, 0),
                           d.coa_code::text in (select coa_code from ye_pl_accounts)
                    from gl_voucher_header_t h
                    join gl_voucher_detail_t d
                      on d.org_id::text = h.org_id::text and d.branch_id::text = h.branch_id::text
                     and d.voucher_type::text = h.voucher_type::text and d.fiscal_year::text = h.fiscal_year::text
                     and d.voucher_no::text = h.voucher_no::text
                    where h.org_id::text = p_org_id::text and h.fiscal_year::text = v_year and h.voucher_status = 'A'
                ) m
            ) x
            group by cost_center_code, coa_code, bu, lob, location, employee, policy_no, channel, agent, claim_no
        ) c
        where net <> 0;
    else
        raise notice 'GL_BALANCES_DIMENSIONS_T has no COA_CODE / DEBIT_BASE_CURR / CREDIT_BASE_CURR: dimension balances not carried';
    end if;

    -- sub-ledger balances of the balance sheet accounts
    insert into gl_balances_subledger_t
        (org_id, branch_id, fiscal_year, period_no, cost_center_code, coa_code, sl_type, sl_code,
         debit_base_curr, credit_base_curr)
    select p_org_id, branch_id, p_fiscal_year + 1, '0', cost_center_code, coa_code, sl_type, sl_code,
           greatest(net, 0), greatest(-net, 0)
    from (
        select branch_id, cost_center_code, coa_code, sl_type, sl_code, sum(dr - cr) as net
        from (
            select nullif(b.branch_id::text, '')::numeric branch_id, b.cost_center_code::text cost_center_code,
                   b.coa_code::text coa_code, b.sl_type::text sl_type, b.sl_code::text sl_code,
                   coalesce(nullif(b.debit_base_curr::text, '')::numeric, 0) dr,
                   coalesce(nullif(b.credit_base_curr::text, '')::numeric, 0) cr
            from gl_balances_subledger_t b
            where b.org_id::text = p_org_id::text and b.fiscal_year::text = v_year and b.period_no::text = '0'
            union all
            select nullif(s.branch_id::text, '')::numeric, s.cost_center_code::text, s.coa_code::text,
                   s.sl_type::text, s.sl_code::text,
                   coalesce(nullif(s.debit_base_curr::text, '')::numeric, 0),
                   coalesce(nullif(s.credit_base_curr::text, '')::numeric, 0)
            from gl_voucher_header_t h
            join gl_sub_ledger_detail_t s
              on s.org_id::text = h.org_id::text and s.branch_id::text = h.branch_id::text
             and s.voucher_type::text = h.voucher_type::text and s.fiscal_year::text = h.fiscal_year::text
             and s.voucher_no::text = h.voucher_no::text
            where h.org_id::text = p_org_id::text and h.fiscal_year::text = v_year and h.voucher_status = 'A'
        ) m
        where coa_code not in (select coa_code from ye_pl_accounts)
        group by 1, 2, 3, 4, 5
    ) c
    where net <> 0;

    -- who columns, where the tables have them
    foreach v_tab in array array['gl_balances_header_t', 'gl_balances_dimensions_t', 'gl_balances_subledger_t'] loop
        if zz_has_column(v_tab, 'created_by') then
            execute format('update %I set created_by = %L where org_id::text = %L and fiscal_year::text = %L and period_no::text = %L',
                           v_tab, 'YEAR END', p_org_id::text, v_next, '0');
        end if;
        if zz_has_column(v_tab, 'creation_date') then
            execute format('update %I set creation_date = localtimestamp(0) where org_id::text = %L and fiscal_year::text = %L and period_no::text = %L',
                           v_tab, p_org_id::text, v_next, '0');
        end if;
    end loop;
end
$$;
