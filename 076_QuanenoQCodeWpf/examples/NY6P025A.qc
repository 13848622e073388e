[Option]
ICBody = NY6P025A
Client = Quaneno
