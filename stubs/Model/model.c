/*
 * Stand-in for Model.dll, the maker's native library of transformer models, which cannot be had
 * here. The tests build it with gcc into their output folder as Model.dll (not on Windows); on
 * Windows the README's start builds it with MinGW-w64's gcc beside the program.
 *
 * It holds the functions the models in src/Models call, with the signatures and struct layouts
 * of their DllImports. Each computes its result from its arguments with a small, plain formula:
 * the IEC 60076-7 thermal model and relative ageing, the water saturation of mineral oil, the
 * paper/oil moisture equilibrium, the bubble inception temperature, dissolved gas limits and
 * ratios; the condition coefficients (Ktts) fall linearly from 1 to 0.6 between a normal and a
 * limit value. Loads come in percent, temperatures in degrees C, oil moisture in ppm and paper
 * moisture in percent. It keeps the state its callers imply: the run's time and accumulated
 * ageing, the trend histories and the archive of the TDM models.
 */
#include <math.h>
#include <stdint.h>
#include <string.h>

/* ---------------------------------------------------------------------------------------------
 * Shared relations
 * ------------------------------------------------------------------------------------------- */

/* IEC 60076-7 thermal characteristics (large power transformers; the last row distribution
 * transformers): exponents x and y, loss ratio R, constants k11, k21, k22, time constants in
 * minutes, rated top-oil rise and hot-spot gradient in K. */
typedef struct
{
    float x, y, R, k11, k21, k22, tau_o, tau_w, d_or, d_hr;
} Thermal;

static const Thermal THERMAL[5] = {
    {0.8f, 1.3f, 6, 0.5f, 2.0f, 2.0f, 210, 10, 52, 26}, /* ONAN (М) */
    {0.8f, 1.3f, 6, 0.5f, 2.0f, 2.0f, 150, 7, 52, 26},  /* ONAF (Д) */
    {1.0f, 1.3f, 6, 1.0f, 1.3f, 1.0f, 90, 7, 56, 22},   /* OF (ДЦ) */
    {1.0f, 2.0f, 6, 1.0f, 1.0f, 1.0f, 90, 7, 49, 29},   /* OD (Ц) */
    {0.8f, 1.6f, 5, 1.0f, 1.0f, 2.0f, 180, 4, 55, 23},  /* ONAN, distribution, up to 2.5 MVA */
};

#define REFERENCE_HOTSPOT 98.0f   /* hot spot of normal ageing, non-upgraded paper */
#define LIMIT_HOTSPOT 140.0f      /* hot-spot limit of long-time emergency loading */
#define REFERENCE_AMBIENT 20.0f
#define NORMAL_LIFE_MIN (180000.0f * 60) /* normal insulation life, 180000 h */
#define MONTH_MIN 43200.0f

static float clamp01(float v)
{
    return v < 0 ? 0 : (v > 1 ? 1 : v);
}

/* 1 up to the normal value, falling linearly to 0.6 at the limit and below it beyond. */
static float coeff(float value, float normal, float limit)
{
    return 1 - 0.4f * fmaxf(0, (value - normal) / (limit - normal));
}

static float top_oil_rise(const Thermal *t, float K)
{
    return t->d_or * powf((1 + t->R * K * K) / (1 + t->R), t->x);
}

static float hotspot_gradient(const Thermal *t, float K)
{
    return t->d_hr * powf(K, t->y);
}

static float steady_hotspot(const Thermal *t, float ambient, float K)
{
    return ambient + top_oil_rise(t, K) + hotspot_gradient(t, K);
}

/* Relative ageing rate of paper: doubles every 6 K above the reference hot spot. */
static float ageing_rate(float hotspot, float reference)
{
    return powf(2, (hotspot - reference) / 6);
}

/* Water saturation of mineral oil, ppm: log10 Ws = 7.0895 - 1567 / T. */
static float oil_saturation(float temp)
{
    return powf(10, 7.0895f - 1567 / (temp + 273.15f));
}

/* Paper moisture in equilibrium with the oil, %: the relative saturation of the oil gives the
 * water vapour pressure (Antoine, mmHg), and W = 2.173e-7 * p^0.6685 * exp(4725.6 / T). */
static float paper_moisture(float oil_ppm, float temp)
{
    float saturation = fminf(1, fmaxf(0, oil_ppm / oil_saturation(temp)));
    float vapour = saturation * powf(10, 8.07131f - 1730.63f / (233.426f + temp));
    return 2.173e-7f * powf(vapour, 0.6685f) * expf(4725.6f / (temp + 273.15f));
}

/* Cooling efficiency: measured top-oil rise over ambient against the rise the load calls for. */
static float cooling_coeff(float calculated, float measured)
{
    return clamp01(coeff(measured - calculated, 0, 0.4f * calculated));
}

/* Vibration of the tank: its level, the share of odd harmonics and the level's variation since
 * the first reading. */
typedef struct
{
    int started;
    float reference;
} Vibration;

static float vibration_coeff(Vibration *v, float level, float even, float odd, float *k_harmonics, float *k_variation)
{
    if (!v->started)
    {
        v->reference = level;
        v->started = 1;
    }
    float odd_share = even + odd > 0 ? odd / (even + odd) : 0;
    *k_harmonics = clamp01(coeff(odd_share, 0.5f, 1));
    *k_variation = clamp01(coeff(fabsf(level - v->reference), 0, 20));
    return fminf(clamp01(coeff(level, 10, 30)), fminf(*k_harmonics, *k_variation));
}

/* ---------------------------------------------------------------------------------------------
 * M0: main module
 * ------------------------------------------------------------------------------------------- */

typedef struct
{
    float Tvsm, Tokr, Ic, pTimeInSec;
} InM0_tnnt;

typedef struct
{
    float Tnnt, Tvsm, LifeLoss;
} OutM0_tnnt;

static struct
{
    int from_top_oil, started;
    float time, top_oil, gradient1, gradient2, life_loss;
} tnnt;

float M0_tnnt_init(char IsTvsm)
{
    memset(&tnnt, 0, sizeof tnnt);
    tnnt.from_top_oil = IsTvsm != 0;
    return 0;
}

/* IEC 60076-7 difference equations, stepped over the time passed since the last call; the first
 * call starts from the steady state of its load. Top oil follows the ambient temperature, or is
 * measured (IsTvsm). LifeLoss sums the ageing minutes. */
float M0_tnnt(const InM0_tnnt *in, OutM0_tnnt *out)
{
    const Thermal *t = &THERMAL[0];
    float K = in->Ic / 100;
    float dt = tnnt.started ? fmaxf(0, (in->pTimeInSec - tnnt.time) / 60) : 0;
    float top_oil = in->Tokr + top_oil_rise(t, K);
    float gradient1 = t->k21 * hotspot_gradient(t, K);
    float gradient2 = (t->k21 - 1) * hotspot_gradient(t, K);
    if (!tnnt.started)
    {
        tnnt.top_oil = top_oil;
        tnnt.gradient1 = gradient1;
        tnnt.gradient2 = gradient2;
        tnnt.started = 1;
    }
    tnnt.top_oil += fminf(1, dt / (t->k11 * t->tau_o)) * (top_oil - tnnt.top_oil);
    tnnt.gradient1 += fminf(1, dt / (t->k22 * t->tau_w)) * (gradient1 - tnnt.gradient1);
    tnnt.gradient2 += fminf(1, dt * t->k22 / t->tau_o) * (gradient2 - tnnt.gradient2);
    if (tnnt.from_top_oil)
        tnnt.top_oil = in->Tvsm;

    float hotspot = tnnt.top_oil + tnnt.gradient1 - tnnt.gradient2;
    tnnt.life_loss += ageing_rate(hotspot, REFERENCE_HOTSPOT) * dt;
    tnnt.time = in->pTimeInSec;

    out->Tnnt = hotspot;
    out->Tvsm = tnnt.top_oil;
    out->LifeLoss = tnnt.life_loss;
    return hotspot;
}

typedef struct
{
    float In, Ic;
} InM0_load_factor;

/* Load in percent of the nominal current. */
float M0_load_factor(const InM0_load_factor *in, float *load_factor)
{
    return *load_factor = in->Ic / in->In * 100;
}

/* Load capacity, %: the reserve of the hot spot between normal ageing and its limit. */
float M0_load_capacity(const float *hotpoint_temp, float *load_capacity)
{
    float reserve = (LIMIT_HOTSPOT - *hotpoint_temp) / (LIMIT_HOTSPOT - REFERENCE_HOTSPOT);
    return *load_capacity = 100 * clamp01(reserve);
}

typedef struct
{
    float amb_temp, load_mode;
} InM0_load_capacity_stable;

/* Permissible long-term load factor: the steady load whose hot spot reaches 98 C (nominal mode)
 * or 120 C (overload mode) at this ambient temperature, found by bisection. */
float M0_load_capacity_stable(const InM0_load_capacity_stable *in, float *load_capacity_stable)
{
    float limit = in->load_mode > 0 ? 120 : REFERENCE_HOTSPOT;
    float low = 0, high = 3;
    for (int i = 0; i < 40; i++)
    {
        float K = (low + high) / 2;
        if (steady_hotspot(&THERMAL[0], in->amb_temp, K) > limit)
            high = K;
        else
            low = K;
    }
    return *load_capacity_stable = low;
}

typedef struct
{
    float amb_temp, Kn, cool_type, power, lifetime;
} InM0_overload_time;

/* Permissible duration of the load Kn, hours: the day's share of the planned life spent at the
 * ageing rate of its steady hot spot. Up to 2.5 MVA the distribution transformer's
 * characteristics apply. */
float M0_overload_time(const InM0_overload_time *in, float *overload_time)
{
    int cooling = (int)in->cool_type;
    const Thermal *t = in->power <= 2.5f ? &THERMAL[4] : &THERMAL[cooling < 0 || cooling > 3 ? 0 : cooling];
    float rate = ageing_rate(steady_hotspot(t, in->amb_temp, in->Kn), REFERENCE_HOTSPOT);
    float daily_hours = 24 * (NORMAL_LIFE_MIN / 60 / 8760) / in->lifetime;
    return *overload_time = daily_hours / rate;
}

float oil_moisture(float oil_temp, float oil_humidity)
{
    return oil_humidity / 100 * oil_saturation(oil_temp);
}

float isol_moisture(float oil_moisture, float hotpoint_temp)
{
    return paper_moisture(oil_moisture, hotpoint_temp);
}

typedef struct
{
    float oil_moisture, hotpoint_temp;
} InM0_isol_moisture;

float M0_isol_moisture(const InM0_isol_moisture *in, float *isol_moisture)
{
    return *isol_moisture = paper_moisture(in->oil_moisture, in->hotpoint_temp);
}

typedef struct
{
    float hotpoint_temp, oil_boiling_point;
} InM0_oil_boiling_point_reserve;

float M0_oil_boiling_point_reserve(const InM0_oil_boiling_point_reserve *in, float *reserve)
{
    return *reserve = in->oil_boiling_point - in->hotpoint_temp;
}

typedef struct
{
    float wp, vg, oil_press, heignt, amb_temp;
} InM0_bubble_temp;

/* Bubble inception, IEEE C57.91 Annex A: T = 6996.7 / (22.454 + 1.4495 ln Wp - ln P) - 273,
 * P the total pressure in mmHg (the air's at this height plus the oil's); dissolved gas lowers it
 * by 1 K per percent of gas content. */
float M0_bubble_temp(const InM0_bubble_temp *in, float *bubble_temp)
{
    float pressure = 760 * powf(1 - 2.25577e-5f * in->heignt, 5.25588f) + in->oil_press;
    float temp = 6996.7f / (22.454f + 1.4495f * logf(in->wp) - logf(pressure)) - 273;
    return *bubble_temp = temp - in->vg;
}

/* The oil temperature at which its moisture saturates it. */
float M0_dewpoint_temp(const float *oil_moisture, float *dewpoint_temp)
{
    return *dewpoint_temp = 1567 / (7.0895f - log10f(*oil_moisture)) - 273.15f;
}

/* Minutes until the hot spot reaches its limit under the load Ic, %, with the top oil rising
 * from oil_temp towards its steady value at the reference ambient. critical_temp is the top-oil
 * temperature at which that happens; start_flag 0 and -1 minutes: it is never reached. */
float time_critical(float Ic, float oil_temp, float *critical_temp, int32_t *start_flag)
{
    const Thermal *t = &THERMAL[0];
    float K = Ic / 100;
    float steady = REFERENCE_AMBIENT + top_oil_rise(t, K);
    *critical_temp = LIMIT_HOTSPOT - hotspot_gradient(t, K);
    if (oil_temp >= *critical_temp)
    {
        *start_flag = 1;
        return 0;
    }
    if (steady <= *critical_temp)
    {
        *start_flag = 0;
        return -1;
    }
    *start_flag = 1;
    return -t->k11 * t->tau_o * logf((steady - *critical_temp) / (steady - oil_temp));
}

/* ---------------------------------------------------------------------------------------------
 * Dissolved gas analysis
 * ------------------------------------------------------------------------------------------- */

typedef struct
{
    float OldTrans, OldTransCO, typetrans, typeOil, typeRPN, typePower;
    float gases[7]; /* H2, CO, CO2, CH4, C2H4, C2H6, C2H2, % vol */
} InGaz;

typedef struct
{
    float K_TTC_KPG, number, attribute[4];
} OutGaz;

enum { H2, CO, CO2, CH4, C2H4, C2H6, C2H2 };

/* Boundary concentrations, % vol. */
static const float GAS_LIMIT[7] = {0.01f, 0.05f, 0.6f, 0.01f, 0.01f, 0.005f, 0.001f};

/* The coefficient falls by 0.1 for each limit a gas passes; the defect follows the IEC 60599
 * gas ratios once a gas passes its limit, and each gas over its limit adds its key attribute. */
float calcGazKtts(const InGaz *in, OutGaz *out)
{
    const float *g = in->gases;
    float excess = 0;
    int over = 0;
    for (int i = 0; i < 7; i++)
    {
        excess += fmaxf(0, g[i] / GAS_LIMIT[i] - 1);
        over |= g[i] > GAS_LIMIT[i];
    }
    out->K_TTC_KPG = clamp01(1 - 0.1f * excess);

    float r1 = g[C2H4] > 0 ? g[C2H2] / g[C2H4] : 0;
    float r2 = g[H2] > 0 ? g[CH4] / g[H2] : 0;
    float r3 = g[C2H6] > 0 ? g[C2H4] / g[C2H6] : 0;
    int number = 0;
    if (over)
    {
        if (r2 < 0.1f && r3 < 0.2f) number = 1;
        else if (r1 > 1 && r3 > 1 && r2 <= 0.5f) number = 2;
        else if (r1 >= 0.6f && r3 > 2) number = 3;
        else if (r2 > 1 && r3 > 4 && r1 < 0.2f) number = 6;
        else if (r2 > 1 && r3 >= 1 && r1 < 0.1f) number = 5;
        else if (r2 > 1 && r3 < 1) number = 4;
        else if (g[CO] > GAS_LIMIT[CO] && g[CO2] < 3 * g[CO]) number = 7;
    }
    out->number = (float)number;

    static const int KEY_GAS[5] = {H2, C2H2, C2H6, CH4, C2H4};
    static const int KEY_ATTRIBUTE[5] = {1, 3, 4, 5, 6};
    int n = 0;
    memset(out->attribute, 0, sizeof out->attribute);
    for (int i = 0; i < 5 && n < 4; i++)
    {
        int gas = KEY_GAS[i];
        if (g[gas] > GAS_LIMIT[gas])
            out->attribute[n++] = (float)(gas == C2H2 && g[gas] < 2 * GAS_LIMIT[gas] ? 2 : KEY_ATTRIBUTE[i]);
    }
    return out->K_TTC_KPG;
}

/* The analysis looks at the concentrations of each call alone and keeps no state. */
void resetGasModel(void)
{
}

/* ---------------------------------------------------------------------------------------------
 * M1: cooling efficiency
 * ------------------------------------------------------------------------------------------- */

typedef struct
{
    float Iload, Inom, Tvsm, Tenv;
} InM1;

typedef struct
{
    float CalcTvsmToEnv, MeasTvsmToEnv, IsValid, rapair_time_min;
} OutM1;

static struct
{
    int minutes;
    float first_excess;
} m1;

void M1_reset(void)
{
    memset(&m1, 0, sizeof m1);
}

/* Called once a minute. The excess of the measured rise over the calculated one grows at the
 * rate seen since the reset; the repair is due when it reaches the coefficient's limit, within a
 * horizon of 12 months. */
float M1_Ktts(const InM1 *in, OutM1 *out)
{
    float calculated = top_oil_rise(&THERMAL[0], in->Iload / in->Inom);
    float measured = in->Tvsm - in->Tenv;
    float excess = measured - calculated;
    float limit = 0.4f * calculated;
    if (m1.minutes == 0)
        m1.first_excess = excess;
    float rate = m1.minutes > 0 ? (excess - m1.first_excess) / m1.minutes : 0;
    m1.minutes++;

    out->CalcTvsmToEnv = calculated;
    out->MeasTvsmToEnv = measured;
    out->IsValid = in->Inom > 0;
    if (excess >= limit)
        out->rapair_time_min = 0;
    else
        out->rapair_time_min = rate > 0 ? fminf((limit - excess) / rate, 12 * MONTH_MIN) : 12 * MONTH_MIN;
    return cooling_coeff(calculated, measured);
}

/* ---------------------------------------------------------------------------------------------
 * M3: bushings
 * ------------------------------------------------------------------------------------------- */

typedef struct
{
    float UnbAmpl, Tg[3], Temper, Hum, Unb_Warning_Level, Unb_Alarm_Level;
} InM3;

typedef struct
{
    float K_Unb, Delta_Temp, Delta_Hum, Delta_Trend, Delta_Spring, K_Bushings, AlarmTime;
} OutM3;

static struct
{
    int minutes;
    float first, previous;
} m3;

void M3ModelInit(void)
{
    memset(&m3, 0, sizeof m3);
}

/* Called once a minute. The unbalance is corrected for temperature (0.02 %/K from 20 C) and
 * humidity (0.01 % per %); its trend since the init and its jump since the last call are kept.
 * The loss tangents, %, are normal up to 1 and at their limit at 3. AlarmTime, in days, is when
 * the trend brings the unbalance to the alarm level, within a year. */
void AddDataToM3Model(const InM3 *in, OutM3 *out)
{
    out->Delta_Temp = 0.02f * (in->Temper - 20);
    out->Delta_Hum = 0.01f * in->Hum;
    float unbalance = in->UnbAmpl - out->Delta_Temp - out->Delta_Hum;
    if (m3.minutes == 0)
        m3.first = m3.previous = unbalance;
    out->Delta_Trend = unbalance - m3.first;
    out->Delta_Spring = unbalance - m3.previous;
    float rate = m3.minutes > 0 ? out->Delta_Trend / m3.minutes : 0;
    m3.previous = unbalance;
    m3.minutes++;

    out->K_Unb = coeff(unbalance, in->Unb_Warning_Level, in->Unb_Alarm_Level);
    float tg = fmaxf(in->Tg[0], fmaxf(in->Tg[1], in->Tg[2]));
    out->K_Bushings = coeff(tg, 1, 3);
    if (unbalance >= in->Unb_Alarm_Level)
        out->AlarmTime = 0;
    else
        out->AlarmTime = rate > 0 ? fminf((in->Unb_Alarm_Level - unbalance) / rate / 1440, 365) : 365;
}

/* ---------------------------------------------------------------------------------------------
 * M5: on-load tap changer
 * ------------------------------------------------------------------------------------------- */

typedef struct
{
    float MaxCountCommutation, CountCommutationBefore, NPos, Count[30];
    float PowerPercent, Temp_between, VibroPercent;
} InM5;

typedef struct
{
    float K_LTC[5], IsValid, LifeCount;
} OutM5;

/* The commutation counts come with every call, so the model keeps no state. */
void M5_Reset(void)
{
}

/* K_LTC: contact wear (the commutations of positions 1..NPos against the maximum), the drive
 * (power deviation, %), the contacts (temperature over the tank's, K), vibration (deviation, %);
 * the overall coefficient is the least of them. LifeCount: the commutations left. */
float M5_Ktts(const InM5 *in, OutM5 *out)
{
    float used = in->CountCommutationBefore;
    for (int i = 1; i <= (int)in->NPos && i < 30; i++)
        used += in->Count[i];
    out->K_LTC[0] = coeff(used, 0, in->MaxCountCommutation);
    out->K_LTC[1] = coeff(in->PowerPercent, 10, 50);
    out->K_LTC[2] = coeff(in->Temp_between, 0, 4);
    out->K_LTC[3] = coeff(in->VibroPercent, 10, 50);
    out->K_LTC[4] = fminf(fminf(out->K_LTC[0], out->K_LTC[1]), fminf(out->K_LTC[2], out->K_LTC[3]));
    out->IsValid = in->MaxCountCommutation > 0 && in->NPos >= 1;
    out->LifeCount = fmaxf(0, in->MaxCountCommutation - used);
    return out->K_LTC[4];
}

/* ---------------------------------------------------------------------------------------------
 * M7: vibration
 * ------------------------------------------------------------------------------------------- */

typedef struct
{
    float levelVibr, evenLevelVibr, oddLevelVibr;
} InM7;

typedef struct
{
    float K_CKV, K_CWV, K_TTC_VT;
} OutM7;

static Vibration m7;

void Reset_M7(void)
{
    memset(&m7, 0, sizeof m7);
}

float M7_Ktts(const InM7 *in, OutM7 *out)
{
    out->K_TTC_VT = vibration_coeff(&m7, in->levelVibr, in->evenLevelVibr, in->oddLevelVibr, &out->K_CKV, &out->K_CWV);
    return out->K_TTC_VT;
}

/* ---------------------------------------------------------------------------------------------
 * TDM-10, TDM-35, TDM-10S: condition model with an archive
 * ------------------------------------------------------------------------------------------- */

#pragma pack(push, 1)
typedef struct
{
    float PD_noise, PD_corona, PD_isol, PD_pp, Risol, dTpp;
} ModelResult;

typedef struct
{
    uint8_t flag, state, count, reserved;
    float prevTemp, value;
} Defect;

typedef struct
{
    ModelResult model_result;
    float Ps, K1, K2;
    double sum_x, sum_x2, sum_y, sum_xy, sum_xx, sum_x2y, sum_x3, sum_x4;
    uint32_t count;
    uint16_t minute_index, hour_index, week_index;
    uint32_t Tnar;
    Defect Kzw_def, Kzs_def, Keso_def, Khumw_def;
    float dTs[10], dTb[24], Kzw[10], Kzs[10], Ktts_eso[10], Ktts_ssi[24], Knrs[14], Ktts_hum[24], Hw[24];
    float Ktts_humw[14], Khumw[14], PDIprps[24], Kint_kor[24], Kint_isol[24], Kint_pp[24], Ktts_pd[24];
    float Kskz[24], Kckv[24], Kcwv[24], Ktts_vt[24], Ktts_sum[24];
    uint8_t PRPD[3600];
    uint16_t CRC;
} ModelArchive;
#pragma pack(pop)

/* The models run these calculations once every six minutes. */
#define CYCLE_MIN 6

static struct
{
    ModelArchive archive;
    float aged_min, ageing, paper, khm;
    uint32_t pd_events[4];
    Vibration vibration;
} tdm;

/* Histories are written at the current record: 24 per record, 14 per day, 10 per week. */
#define RECORD (tdm.archive.minute_index)
#define DAY ((tdm.archive.Tnar / 24) % 14)
#define WEEK (tdm.archive.week_index)

/* The three devices share one model here; init starts a new run. */
void model_init(int type)
{
    (void)type;
    memset(&tdm, 0, sizeof tdm);
    tdm.archive.model_result.Risol = 1;
    tdm.khm = 1;
}

/* Hot spot over the top oil at the load In / Ic. */
float hotpoint_temp(float oil_temp, float In, float Ic)
{
    return oil_temp + hotspot_gradient(&THERMAL[0], In / Ic);
}

/* Ageing of the insulation: the hot spot at the load Kn against the reference of its class
 * (A, E, B, F, H: the class temperature less 7 K). Accumulates the ageing into the resource
 * (Risol, a fraction) and the years left at this rate (dTpp). */
float calc_isol(float oil_temp, float Kn, int isol_class)
{
    static const float CLASS_TEMP[5] = {105, 120, 130, 155, 180};
    float reference = CLASS_TEMP[isol_class < 0 || isol_class > 4 ? 0 : isol_class] - 7;
    float hotspot = oil_temp + hotspot_gradient(&THERMAL[0], Kn);
    tdm.ageing = ageing_rate(hotspot, reference);
    tdm.aged_min += tdm.ageing * CYCLE_MIN;

    ModelResult *result = &tdm.archive.model_result;
    result->Risol = clamp01(1 - tdm.aged_min / NORMAL_LIFE_MIN);
    result->dTpp = result->Risol * NORMAL_LIFE_MIN / tdm.ageing / (12 * MONTH_MIN);
    float k = clamp01(coeff(log2f(tdm.ageing), 0, 3));
    tdm.archive.Ktts_ssi[RECORD] = k;
    return k;
}

float calc_vibration(float Vrms, float Peve, float Podd, float Kn)
{
    float level = Vrms * Kn;
    float k = vibration_coeff(&tdm.vibration, level, Peve, Podd, &tdm.archive.Kckv[RECORD], &tdm.archive.Kcwv[RECORD]);
    tdm.archive.Kskz[RECORD] = level;
    tdm.archive.Ktts_vt[RECORD] = k;
    return k;
}

/* As the callers pass them: oil_humidity is the oil's moisture, ppm, judged against the limit Hmp
 * (normal up to half of it); oil_moisture the paper's, %, kept for calc_humidity_isol. Below
 * Temin the oil is too cold for its moisture to be judged, and the last values stay. */
float calc_humidity_oil(float oil_temp, float oil_humidity, float oil_moisture, float Hmp, float Temin)
{
    if (oil_temp >= Temin)
    {
        tdm.khm = clamp01(coeff(oil_humidity, Hmp / 2, Hmp));
        tdm.paper = oil_moisture;
    }
    tdm.archive.Ktts_hum[RECORD] = tdm.khm;
    tdm.archive.Hw[RECORD] = tdm.paper;
    return tdm.khm;
}

/* Paper moisture from the last calc_humidity_oil, %: dry up to 2, wet at 4.5. */
float calc_humidity_isol(void)
{
    float k = clamp01(coeff(tdm.paper, 2, 4.5f));
    Defect *defect = &tdm.archive.Khumw_def;
    defect->flag = tdm.paper > 2;
    defect->value = clamp01((tdm.paper - 2) / 2.5f);
    tdm.archive.Ktts_humw[DAY] = k;
    tdm.archive.Khumw[DAY] = defect->value;
    return k;
}

float calc_cooling(float oil_temp, float Tenv, float Kn)
{
    float calculated = top_oil_rise(&THERMAL[0], Kn);
    float k = cooling_coeff(calculated, oil_temp - Tenv);
    Defect *defect = &tdm.archive.Keso_def;
    defect->flag = k < 0.9f;
    defect->value = 1 - k;
    tdm.archive.dTs[WEEK] = oil_temp - Tenv;
    tdm.archive.Ktts_eso[WEEK] = k;
    return k;
}

/* Partial discharges, % of the range: normal up to 30, at the limit at 90. Each reading counts as
 * an event of noise, corona, insulation or surface discharge by its level; the result holds the
 * shares of the events since the init. */
float calc_pd(float pd_percent)
{
    int kind = pd_percent < 25 ? 0 : pd_percent < 50 ? 1 : pd_percent < 75 ? 2 : 3;
    tdm.pd_events[kind]++;
    float events = (float)(tdm.pd_events[0] + tdm.pd_events[1] + tdm.pd_events[2] + tdm.pd_events[3]);
    ModelResult *result = &tdm.archive.model_result;
    result->PD_noise = tdm.pd_events[0] / events;
    result->PD_corona = tdm.pd_events[1] / events;
    result->PD_isol = tdm.pd_events[2] / events;
    result->PD_pp = tdm.pd_events[3] / events;

    float k = clamp01(coeff(pd_percent, 30, 90));
    tdm.archive.PDIprps[RECORD] = pd_percent;
    tdm.archive.Kint_kor[RECORD] = (float)tdm.pd_events[1];
    tdm.archive.Kint_isol[RECORD] = (float)tdm.pd_events[2];
    tdm.archive.Kint_pp[RECORD] = (float)tdm.pd_events[3];
    tdm.archive.Ktts_pd[RECORD] = k;
    return k;
}

/* Closes the record: the overall coefficient, the least of the partial ones, and the run's time. */
static float close_record(float k)
{
    ModelArchive *a = &tdm.archive;
    a->Ktts_sum[RECORD] = k;
    a->count++;
    a->Tnar = a->count * CYCLE_MIN / 60;
    a->minute_index = a->count % 24;
    a->hour_index = a->Tnar % 24;
    a->week_index = (a->Tnar / 168) % 10;
    return k;
}

float calc_final10(float Ktts_ssi, float Ktts_hum, float Ktts_humw, float Ktts_pd, float Ktts_vt)
{
    return close_record(fminf(fminf(Ktts_ssi, Ktts_hum), fminf(fminf(Ktts_humw, Ktts_pd), Ktts_vt)));
}

float calc_final(float Ktts_eso, float Ktts_ssi, float Ktts_hum, float Ktts_humw, float Ktts_pd, float Ktts_vt)
{
    return close_record(fminf(Ktts_eso, fminf(fminf(Ktts_ssi, Ktts_hum), fminf(fminf(Ktts_humw, Ktts_pd), Ktts_vt))));
}

void get_model_archive(ModelArchive *archive)
{
    *archive = tdm.archive;
}
