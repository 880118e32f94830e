-- GAINLOSSDAILYPROCESS(p_org_id): the daily unit gain/loss of every unit-linked policy.
-- Caller: DocAllocationService day-end run (full run only, after the day-end transaction; a
-- failure is logged by the caller). The rows it leaves are read by DocHistoryService
-- .GetGainLossHistory from IL_POLICYWISE_DAILY_GAINLOSS_T by org and master ref no.
-- For the org's latest fund price date (the process date) and each fund priced on it, the
-- units each policy held before that date (IL_DOC_ALLOC_DTL_BREAKUP_T on the policy's base
-- document: record type 'O', issue count 1, endorsement 0; per allocation type) are valued at
-- the previous price and at the current bid price; the difference is the gain (+) or loss (-).
-- One row per policy, allocation type and fund, POST_TAG 'N' (not yet posted to the ledger);
-- PMD_YEAR is the policy year on the process date (from COMM_DATE), CURRENCY_CODE the branch's
-- default currency, CHANNEL / AGENT the policy's.
-- A date already processed for the org is left as it is, so a second run the same day adds
-- nothing.
create or replace procedure public.gainlossdailyprocess(p_org_id numeric)
language plpgsql
set search_path = public, pg_catalog
as $$
declare
    v_date date;
begin
    select max(transaction_date)::date into v_date
    from il_fund_price_history_t where org_id::text = p_org_id::text;
    if v_date is null then
        return;
    end if;
    if exists (select 1 from il_policywise_daily_gainloss_t
               where org_id::text = p_org_id::text and process_date::date = v_date) then
        return;
    end if;

    insert into il_policywise_daily_gainloss_t
        (org_id, branch_id, process_date, master_ref_no, pmd_year, allocation_type, fund_code,
         no_of_unts, last_day_price, current_day_price, last_day_amount, current_day_amount,
         gainloss_amount, post_tag, currency_code, channel, agent)
    select p_org_id, h.branch_id, v_date, h.master_ref_no, h.pmd_year, h.allocation_type, h.fund_code,
           h.units, lp.bid_price, cp.bid_price,
           round(h.units * lp.bid_price, 2), round(h.units * cp.bid_price, 2),
           round(h.units * cp.bid_price, 2) - round(h.units * lp.bid_price, 2),
           'N', (select b.default_currency::text from tk_branch_setup_t b
                 where b.org_id::text = p_org_id::text and b.branch_id::text = h.branch_id::text limit 1),
           h.channel_id, h.agent_id
    from (
        select nullif(dh.branch_id::text, '')::numeric as branch_id, dh.master_ref_no::text as master_ref_no,
               nullif(a.allocation_type::text, '')::numeric as allocation_type,
               nullif(a.fund_code::text, '')::numeric as fund_code,
               dh.channel_id::text as channel_id, dh.agent_id::text as agent_id,
               date_part('year', age(v_date, dh.comm_date::date)) + 1 as pmd_year,
               sum(coalesce(nullif(a.no_of_units::text, '')::numeric, 0)) as units
        from il_doc_header_t dh
        join il_doc_alloc_dtl_breakup_t a
          on a.org_id::text = dh.org_id::text and a.branch_id::text = dh.branch_id::text
         and a.main_product_code::text = dh.main_product_code::text and a.sub_product_code::text = dh.sub_product_code::text
         and a.takaful_type::text = dh.takaful_type::text and a.document_type::text = dh.document_type::text
         and a.document_no::text = dh.document_no::text and a.record_type::text = dh.record_type::text
         and a.document_year::text = dh.document_year::text and a.issue_count::text = dh.issue_count::text
         and a.endorsement_no::text = dh.endorsement_no::text and a.application_id::text = dh.application_id::text
        where dh.org_id::text = p_org_id::text and dh.master_ref_no is not null
          and dh.record_type::text = 'O' and dh.issue_count::text = '1' and dh.endorsement_no::text = '0'
          and a.transaction_date::date < v_date
        group by 1, 2, 3, 4, 5, 6, 7
    ) h
    join lateral (
        select nullif(ph.bid_price::text, '')::numeric as bid_price from il_fund_price_history_t ph
        where ph.org_id::text = p_org_id::text and ph.fund_code::text = h.fund_code::text and ph.transaction_date::date = v_date
        order by ph.transaction_date desc limit 1) cp on true
    join lateral (
        select nullif(ph.bid_price::text, '')::numeric as bid_price from il_fund_price_history_t ph
        where ph.org_id::text = p_org_id::text and ph.fund_code::text = h.fund_code::text and ph.transaction_date::date < v_date
        order by ph.transaction_date desc limit 1) lp on true
    where h.units <> 0;

    if zz_has_column('il_policywise_daily_gainloss_t', 'created_by') then
        update il_policywise_daily_gainloss_t set created_by = 'GAINLOSSDAILYPROCESS'
        where org_id::text = p_org_id::text and process_date::date = v_date;
    end if;
    if zz_has_column('il_policywise_daily_gainloss_t', 'creation_date') then
        update il_policywise_daily_gainloss_t set creation_date = localtimestamp(0)
        where org_id::text = p_org_id::text and process_date::date = v_date;
    end if;
end
$$;
