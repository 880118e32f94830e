-- GET_POLICY_CASHVALUE_F(org, master ref no, allocation type, as-on date): the cash value of a
-- unit-linked policy on a date: the units it holds in each fund (IL_DOC_ALLOC_DTL_BREAKUP_T,
-- transactions up to that date, of the one allocation type: 1 regular contribution, 2 ad hoc /
-- top-up) times the fund's bid price on the last price date up to that date
-- (IL_FUND_PRICE_HISTORY_T). A fund quoted at the offer price (FUND_SETUP_T.PRICE_TYPE 'O') is
-- valued at price * (1 - OFFER_SPREAD_RATE) of the sub product, as the unit reports do.
-- Units sit on the policy's base document (record type 'O', issue count 1, endorsement 0), the
-- one whose MASTER_REF_NO the callers pass. Rounded to 2 decimals; 0 when nothing is held.
-- PL/pgSQL (not SQL) so the body is checked when called, not when this file loads; keys are
-- compared as text and amounts read as numbers, whichever type the tables give them.
-- Callers: CustomerApiService, ILCLaimService (3 arguments: today), UWReportService.*,
-- ReportsService.8/13/_Modified (cash_value_regular = type 1, cash_value_topup = type 2).
create or replace function public.get_policy_cashvalue_f(
    p_org_id        numeric,
    p_master_ref_no varchar,
    p_alloc_type    numeric,
    p_date          timestamp default localtimestamp)
returns numeric
language plpgsql stable
set search_path = public, pg_catalog
as $$
begin
    return (
    with held as (
        select a.fund_code::text as fund_code, dh.main_product_code::text as main_product_code,
               dh.sub_product_code::text as sub_product_code,
               sum(coalesce(nullif(a.no_of_units::text, '')::numeric, 0)) as units
        from il_doc_header_t dh
        join il_doc_alloc_dtl_breakup_t a
          on a.org_id::text = dh.org_id::text and a.branch_id::text = dh.branch_id::text
         and a.main_product_code::text = dh.main_product_code::text and a.sub_product_code::text = dh.sub_product_code::text
         and a.takaful_type::text = dh.takaful_type::text and a.document_type::text = dh.document_type::text
         and a.document_no::text = dh.document_no::text and a.record_type::text = dh.record_type::text
         and a.document_year::text = dh.document_year::text and a.issue_count::text = dh.issue_count::text
         and a.endorsement_no::text = dh.endorsement_no::text and a.application_id::text = dh.application_id::text
        where dh.org_id::text = p_org_id::text
          and dh.master_ref_no::text = p_master_ref_no
          and dh.record_type::text = 'O' and dh.issue_count::text = '1' and dh.endorsement_no::text = '0'
          and a.allocation_type::text = p_alloc_type::text
          and a.transaction_date::date <= coalesce(p_date, localtimestamp)::date
        group by 1, 2, 3
    )
    select coalesce(round(sum(h.units *
               case when f.price_type::text = 'O'
                    then pr.bid_price * (1 - coalesce(nullif(sp.offer_spread_rate::text, '')::numeric, 0))
                    else pr.bid_price end), 2), 0)
    from held h
    left join fund_setup_t f on f.org_id::text = p_org_id::text and f.fund_code::text = h.fund_code
    left join glas_sub_product_setup_t sp on sp.org_id::text = p_org_id::text
           and sp.main_product_code::text = h.main_product_code and sp.sub_product_code::text = h.sub_product_code
    left join lateral (
        select nullif(ph.bid_price::text, '')::numeric as bid_price
        from il_fund_price_history_t ph
        where ph.org_id::text = p_org_id::text and ph.fund_code::text = h.fund_code
          and ph.transaction_date::date <= coalesce(p_date, localtimestamp)::date
        order by ph.transaction_date desc
        limit 1) pr on true);
end
$$;
