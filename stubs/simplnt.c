/*
 * Stand-in for SimPlntE.dll, the plant simulator, built as an ELF shared object under that exact
 * name and loaded by path by Plant.Create. A simple model per channel: a motor-driven actuator
 * (position 0 to 100 percent) that moves at 100 percent per dTmotor seconds, and the process value
 * it moves between dX0Input and dX100Input, reversed when iInvers is set. With iMotor 0 the motor
 * is a three-step motor: it rises while Y1 is on and falls while Y2 is on (both on: it stays).
 * With any other iMotor it runs toward dYAnalog1 percent and Y1 and Y2 are not read. dYAnalog2
 * is read by no motor type. No settings dialog here.
 */
#include "common.h"

/* The layouts of Plant.Input, Plant.Output and Plant.Para (Pack = 1). */
#pragma pack(push, 1)
typedef struct {
    int32_t iY1, iY2;
    double dYAnalog1, dYAnalog2;
} input_t;

typedef struct {
    double dProcessOut, dMotorPosition;
} output_t;

typedef struct {
    int32_t iInvers, iMotor;
    double dTmotor, dTcycle, dX0Input, dX100Input;
} para_t;
#pragma pack(pop)

typedef struct {
    para_t para;
    input_t input;
    double position;
} channel_t;

typedef struct {
    int count, expert, language;
    channel_t channel[];
} plant_t;

static char *registry_company, *registry_application;

static channel_t *channel(plant_t *plant, int index)
{
    return plant && index >= 0 && index < plant->count ? &plant->channel[index] : NULL;
}

plant_t *SplCreate(int channels, int expert)
{
    if (channels <= 0)
        return NULL;
    plant_t *plant = calloc(1, sizeof(plant_t) + (size_t)channels * sizeof(channel_t));
    plant->count = channels;
    plant->expert = expert;
    return plant;
}

void SplDestroy(plant_t *plant)
{
    free(plant);
}

void SplSetPara(plant_t *plant, int index, const para_t *para)
{
    channel_t *c = channel(plant, index);
    if (c)
        c->para = *para;
}

void SplSetInput(plant_t *plant, int index, const input_t *input)
{
    channel_t *c = channel(plant, index);
    if (c)
        c->input = *input;
}

/* One cycle of dTcycle seconds. */
void SplCycle(plant_t *plant, int index)
{
    channel_t *c = channel(plant, index);
    if (!c)
        return;
    double step = c->para.dTmotor > 0 ? 100.0 * c->para.dTcycle / c->para.dTmotor : 100.0;
    double gap = c->input.dYAnalog1 - c->position;
    if (c->para.iMotor)
        c->position += gap > step ? step : gap < -step ? -step : gap;
    else if (c->input.iY1 && !c->input.iY2)
        c->position += step;
    else if (c->input.iY2 && !c->input.iY1)
        c->position -= step;
    if (c->position < 0)
        c->position = 0;
    if (c->position > 100)
        c->position = 100;
}

void SplGetOutput(plant_t *plant, int index, output_t *output)
{
    channel_t *c = channel(plant, index);
    if (!c)
        return;
    double share = (c->para.iInvers ? 100.0 - c->position : c->position) / 100.0;
    output->dProcessOut = c->para.dX0Input + share * (c->para.dX100Input - c->para.dX0Input);
    output->dMotorPosition = c->position;
}

void SplSetLanguage(plant_t *plant, int language)
{
    if (plant)
        plant->language = language;
}

void SplSetRegistry(const char *company, const char *application)
{
    free(registry_company);
    free(registry_application);
    registry_company = strdup(company ? company : "");
    registry_application = strdup(application ? application : "");
}

int SplSettingsDialog(plant_t *plant, void *parent, int disturb)
{
    return 1;
}
