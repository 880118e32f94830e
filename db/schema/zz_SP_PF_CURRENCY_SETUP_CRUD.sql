-- SP_PF_CURRENCY_SETUP_CRUD(p_crud, prc): the currency setup list. The only caller,
-- PFCurrencyService.GetData (api/RiskManagement/GetCurrencyDataAll), passes 'select' and reads
-- the rows of the cursor prc: every CURRENCY_SETUP_T row (CURRENCY_CODE, CURRENCY_NAME,
-- BASE_CURRENCY_FLAG, ...), ordered by currency code. Any other p_crud opens no cursor.
create or replace procedure public.sp_pf_currency_setup_crud(
    p_crud varchar,
    inout prc refcursor)
language plpgsql
set search_path = public, pg_catalog
as $$
begin
    if lower(p_crud) in ('select', 'select_active') then
        open prc for select * from currency_setup_t order by currency_code;
    end if;
end
$$;
