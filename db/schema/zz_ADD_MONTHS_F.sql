-- ADD_MONTHS_F(date, months): the date moved by whole months, keeping the day of the month
-- (clamped to the last day of a shorter month). Unlike Oracle's ADD_MONTHS it does not jump to
-- the month's last day when the start date is a month end: 28-Feb + 1 month is 28-Mar.
-- Caller: IssuedPoliciesInquiryService (policies whose monthly anniversary falls on the "as on"
-- date: trunc(ADD_MONTHS_F(COMM_DATE, floor(MONTHS_BETWEEN(as_on, COMM_DATE)))) = as_on).
create or replace function public.add_months_f(p_date timestamp, p_months numeric)
returns timestamp
language sql immutable
as $$
    select p_date + make_interval(months => trunc(p_months)::int)
$$;
