[Option]
ICBody = NY6P185J
Client = Quaneno
